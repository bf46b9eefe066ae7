/*
 * Adds a menu command that saves station and platform data through native functions in
 * FTary2csv.dll. Clicking it obtains a write handle and passes it to exec. exec first refreshes
 * the shared static bounds with renewLZYX. It then writes one record per station and scans the
 * whole world grid for that station's platforms, writing one record for each. The handle is closed
 * at the end.
 */
using System;
using System.Windows.Forms;
using System.Text;
using System.Xml;
using System.Runtime.InteropServices;

using freetrain.contributions.others;
using freetrain.world;
using freetrain.world.rail;

namespace jp.sytelio.file.csv
{
	partial class CFTary2csv
	{
		[DllImport("FTary2csv.dll", EntryPoint="?FT_CreateFile_WRITE@@YAPAXXZ", ExactSpelling=false)]
		public static extern IntPtr FT_CreateFile_WRITE();
		[DllImport("FTary2csv.dll", EntryPoint="?FT_WriteSTB@@YAHPAXPADHHH1@Z", ExactSpelling=false)]
		public static extern int FT_WriteSTB(
			IntPtr h,
			StringBuilder cpName,
			int x,
			int y,
			int z,
			StringBuilder cpID);
		[DllImport("FTary2csv.dll", EntryPoint="?FT_WritePFB@@YAHPAXHHHHH@Z", ExactSpelling=false)]
		public static extern int FT_WritePFB(
			IntPtr h,
			int x,
			int y,
			int z,
			int d,
			int len);
	}

	public class StationToCSV : MenuContribution
	{
		static int m_wz;
		static int m_wy;
		static int m_wx;
		static int m_lz;
		static int m_ly;
		static int m_lx;

		public StationToCSV(XmlElement e) : base(e)
		{
		}

		public override void mergeMenu(MainMenu containerMenu)
		{
			MenuItem mi = new MenuItem( "駅データ保存", new System.EventHandler(onClick) );
			// The item goes under the first top-level menu.
			containerMenu.MenuItems[0].MenuItems.Add(mi);
		}

		/// <summary>
		/// Maps every grid index through toXYZ and keeps the largest x, y and z seen, then adds
		/// one. The m_w fields hold the raw world sizes that exec uses as loop limits.
		/// </summary>
		static void renewLZYX()
		{
			int	ix, iy, iz;

			m_wz = World.world.size.z;
			m_wy = World.world.size.y;
			m_wx = World.world.size.x;
			m_lz = 0;
			m_ly = 0;
			m_lx = 0;

			for (iz=0; iz<m_wz; iz++)
			{
				for (iy=0; iy<m_wy; iy++)
				{
					for (ix=0; ix<m_wx; ix++)
					{
						Location loc = World.world.toXYZ(ix,iy,iz);
						if (m_lz < loc.z)	m_lz = loc.z;
						if (m_ly < loc.y)	m_ly = loc.y;
						if (m_lx < loc.x)	m_lx = loc.x;
					}
				}
			}
			m_lz++;
			m_ly++;
			m_lx++;
		}

		private void onClick( object sender, EventArgs e )
		{
			exec(CFTary2csv.FT_CreateFile_WRITE());
		}

		public static void exec(IntPtr ip)
		{
			renewLZYX();

			foreach( Station s in World.world.stations )
			{
				Location loc = s.location;
				StringBuilder strName = new System.Text.StringBuilder(s.name);
				StringBuilder strID = new System.Text.StringBuilder(s.type.id);
				// Y is mirrored against m_ly: if the largest y is 9, m_ly is 10 and y 3 is written
				// as 7. Z is written relative to the water level.
				CFTary2csv.FT_WriteSTB(ip, strName, loc.x, m_ly-loc.y, loc.z-World.world.waterLevel, strID);
				for (int z=m_wz-1; 0<=z; z--)
				{
					for (int y=m_wy-1; 0<=y; y--)
					{
						for (int x=m_wx-1; 0<=x; x--)
						{
							Location l = World.world.toXYZ(x, y, z);
							Platform p = Platform.get(l);
							if (p==null)		continue;
							if (p.hostStation!=s)	continue;
							// A platform spans several cells, so only the cell matching its own
							// location is written, once per platform.
							if (p.location != l)	continue;
							CFTary2csv.FT_WritePFB(ip, l.x, m_ly-l.y, l.z-World.world.waterLevel, p.direction.index, p.length);
						}
					}
				}
			}
			CFTary2csv.FT_CloseHandle(ip);
		}

	}

}
