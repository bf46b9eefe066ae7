/*
 * Adds a menu item that imports station platforms from a text file into the world. A click
 * measures the map by scanning every cell, opens the native read handle into m_ipFile and shows
 * PositionForm, whose submit button calls exec with an X/Y offset. exec reads the file in
 * 4096-character blocks, cuts it into lines, splits each line into up to eight fields through the
 * native FT_ functions, and builds a ThinPlatform for each FB line that fits or a WorldLocator for
 * each SB line inside the world. The scan fields are shared: the form shows them, and exec flips
 * file y against m_ly.
 */
using System;
using System.Windows.Forms;
using System.Text;
using FileIO = jp.sytelio.file.csv.CFTary2csv;

using freetrain.contributions;
using freetrain.contributions.others;
using freetrain.world;
using freetrain.world.rail;

namespace jp.sytelio.file.csv
{
	/// <summary>
	///  FreeTrain駅データ読込の機能拡張
	/// </summary>
	public class CSVToStation : MenuContribution
	{
		//---------------------------------------------------------------------
		//  Worldクラスのマップについての情報
		//---------------------------------------------------------------------
				// Worldクラスのマップ幅
		/// <summary>
		/// These hold the last scan made by renewLZYX and are read by PositionForm when it builds
		/// its label.
		/// </summary>
		public int			m_wz;
		public int			m_wy;
		public int			m_wx;
				// Locationクラスのマップ幅
		public int			m_lz;
		/// <summary>
		/// m_lz, m_ly and m_lx are one more than the largest Location coordinate that toXYZ gave in
		/// the last scan.
		/// </summary>
		public int			m_ly;
		public int			m_lx;
				// Mapクラスの保有するマップ幅
		public int			m_my;
		public int			m_mx;
				// マップ配列
		public Int16[]		m_buf;

		/// <summary>
		/// The dialog opened by onClick; exec closes it through this field before placing anything.
		/// </summary>
		PositionForm		m_form;

		//	読み込みファイル
		IntPtr	m_ipFile;

		public CSVToStation( System.Xml.XmlElement e ) : base(e) {
		}

		public override void mergeMenu( MainMenu containerMenu ) {
			const string _caption = "駅データ読込";

			MenuItem	mClick = new MenuItem( _caption, new EventHandler(onClick) );

			// The new item goes into the first top-level menu of the main menu.
			containerMenu.MenuItems[0].MenuItems.Add(mClick);
		}

		/// <summary>
		/// LocationクラスのZ、Y、Xの最大値を再計算します。
		/// </summary>
		private void renewLZYX( )
		{
			//	マップ縦横高さ取得
			m_wz = World.world.size.z;
			m_wy = World.world.size.y;
			m_wx = World.world.size.x;
			m_lz = 0;
			m_ly = 0;
			m_lx = 0;
			
			// Every cell of the world size is turned into a Location, so the scan costs one toXYZ
			// call per cell and runs again on each click.
			for( int z=0; z<m_wz; z++ ){
				for( int y=0; y<m_wy; y++ ){
					for( int x=0; x<m_wx; x++ ){
						Location	loc = World.world.toXYZ(x, y, z);
						
						//	最大値の桁を探る
						if( m_lz < loc.z ) m_lz = loc.z;
						if( m_ly < loc.y ) m_ly = loc.y;
						if( m_lx < loc.x ) m_lx = loc.x;
					}
				}
			}
			// Adding 1 turns the largest index into a count: if the largest loc.y is 99, m_ly
			// becomes 100.
			m_lz += 1;
			m_ly += 1;
			m_lx += 1;
		}

		/// <summary>
		/// The scan runs before the form opens so the dialog shows current sizes; the handle opened
		/// here is closed at the end of exec, or at the next click if the dialog was cancelled.
		/// </summary>
		private void onClick( Object sender, EventArgs e ) {

			renewLZYX();

			//	テキストファイルを読み込み (中止で開いたままの前のハンドルは閉じる)
			FileIO.FT_CloseHandle( m_ipFile );
			m_ipFile = FileIO.FT_CreateFile_READ();

			m_form = new PositionForm(this);
			m_form.Show();
		}

			/// <summary>
			/// Runs on the dialog's submit with the offset in cells, and needs the handle opened by
			/// onClick.
			/// </summary>
			public void exec( int vx, int vy )
		{
			//	ダイアログを閉じる
			m_form.Close();

			// 配置ルーチン
			const int	BUFFERSIZE = 4096;
			StringBuilder	acBuffer = new StringBuilder(BUFFERSIZE);
			int		intRead = 0;

			// Each pass of this loop works through one block of the file.
			while( FileIO.FT_ReadFile( m_ipFile, acBuffer, 0, BUFFERSIZE, ref intRead ) > 0 )
			{
				int	ctChar = 0;
				while( ctChar < acBuffer.Length )
				{
					//--------------------------------------
					//  バッファから1行を切り出す
					//--------------------------------------
					int	ctStart = ctChar;
					StringBuilder	acLine = new StringBuilder(BUFFERSIZE);
					// Raising Length pads the builder with '\0', so the copied line stays
					// terminated for the native calls.
					acLine.Length = BUFFERSIZE - 1;
					for( int ctLine=0; ctLine < BUFFERSIZE; ctLine++ )
					{
						// A line ends at either CR or LF; with a CR LF pair, the LF then gives an
						// empty line of its own.
						if( acBuffer[ctChar] == '\r' || acBuffer[ctChar] == '\n' )
						{
							ctChar++;
							acLine[ctLine] = '\0';
							break;
						}
						acLine[ctLine] = acBuffer[ctChar++];
						// At the buffer's end mid-line, the partial line moves to the front and
						// the refill goes after it, so ctChar scans the new data while ctLine
						// carries on.
						if( ctChar == acBuffer.Length )
						{
							// 残りのバッファを先頭に詰める
							ctChar = 0;
							while( ctStart < acBuffer.Length )
							{
								acBuffer[ctChar++] = acBuffer[ctStart++];
							}
							// 空いた分だけ追加する
							// 詰めた行はネイティブ側では UTF-8 のバイトで数える
							int	ctByte = Encoding.UTF8.GetByteCount( acBuffer.ToString( 0, ctChar ) );
							// The native index and count are in bytes: a kept prefix of 10
							// characters, three of them 3 bytes long in UTF-8, starts the refill
							// at byte 16.
							if( FileIO.FT_ReadFile( m_ipFile, acBuffer, ctByte, BUFFERSIZE-ctByte, ref intRead ) == 0 )
							{
								// If nothing more is read, the partial line is split as it stands.
								break;
							}
							// The refill count covers only the new bytes, so the kept prefix is
							// added back for the end-of-file test against BUFFERSIZE.
							intRead += ctByte;
						}
					}

					// Split読み
					const int	i_Split = 8;
					int	i;
					StringBuilder[]	acSplit = new StringBuilder[i_Split];
					for( i=0; i<i_Split; i++ )
					{
						acSplit[i] = new StringBuilder(256);
						// Each field gets 255 writable characters for FT_division to fill.
						acSplit[i].Length = 255;
					}
					int n;
					n = FileIO.FT_division(
						acLine,
						acSplit[0], acSplit[1], acSplit[2], acSplit[3],
						acSplit[4], acSplit[5], acSplit[6], acSplit[7] );

					// The tests run in order, ST in the first field, then SB in the second, then
					// FB in the third, so a line that matches an earlier test never reaches a
					// later one.
					if( FileIO.FT_lstrcmp(acSplit[0], "ST") == 0 ){
					// ST行
						continue;
					}
					// SB coordinates are divided by 200 into cells with no offset or y flip.
					if( FileIO.FT_lstrcmp(acSplit[1], "SB") == 0 ){
					// SB行
						Location	loc = new Location( FileIO.FT_atoi(acSplit[2])/200, FileIO.FT_atoi(acSplit[3])/200, FileIO.FT_atoi(acSplit[4])/200);
						if( World.world.isOutsideWorld(loc) == true )
						{
							continue;
						}
						new WorldLocator(World.world,loc);
						continue;
					}
					// n is FT_division's return; an n of 2 or less skips the line.
					if( ( n <= 2 ) || ( FileIO.FT_lstrcmp(acSplit[2], "FB") != 0 ) ){
					// FB行以外
						continue;
					}
					int	rot;
					int	width;
					int x = FileIO.FT_atoi(acSplit[3]);
					int y = FileIO.FT_atoi(acSplit[4]);
					// Height is field 5 in 200-unit steps above the world's water level.
					int z = FileIO.FT_atoi(acSplit[5])/200 + World.world.waterLevel;
					int sx = FileIO.FT_atoi(acSplit[6]);
					int sy = FileIO.FT_atoi(acSplit[7]);

					int xx = sx;
					int yy = sy;

					// Equal x means the platform runs along y; the sign picks the direction, and
					// width counts 200-unit cells between start and end.
					if( x == sx ){
						width = ( y - sy ) / 200;
						if( width > 0 ){
							rot = 0;
							yy += 100;
						} else {
							rot = 4;
							width = -width;
							yy -= 100;
						}
					} else {
						width = ( x - sx ) / 200;
						if( width > 0 ){
							rot = 2; xx += 100;
						} else {
							rot = 6; xx -= 100;
							width = -width;
						}
					}
					// Example: sx=300, sy=500, x=300, y=900 give rot 0, width 2 and yy 600, so
					// xx=(300-100)/200=1 and yy=m_ly-(600+100)/200=m_ly-3; a larger file y gives a
					// smaller Location y.
					xx = ( xx - 100 ) / 200;
					yy = m_ly - ( yy + 100 ) / 200;
					
					// The dialog offset is added after the conversion, in whole cells.
					Location	location = new Location( xx + vx, yy + vy, z );

					if( World.world.isOutsideWorld(location) == true )
					{
						continue;
					}
					// Lines whose platform fails canBeBuilt are passed over without notice.
					if( ThinPlatform.canBeBuilt(location,Direction.get(rot),width) == true )
					{
						new ThinPlatform( location, Direction.get(rot), width ,true);
					}
				}
				// A short read is taken as the end of the file; after a refill, intRead includes
				// the kept prefix, so a full refill still counts as BUFFERSIZE.
				if( intRead != BUFFERSIZE ){
					break;
				}
			}

			// 後処理
			FileIO.FT_CloseHandle( m_ipFile );
			// The next click passes this zero handle to FT_CloseHandle.
			m_ipFile = IntPtr.Zero;

			return;
		}
	}
}
