// 本体ゲームの代役 (stand-in for the host game): a box-shaped world with only the members
// that the plug-in, the start and the tests use.
using System.Collections.Generic;
using freetrain.world.rail;

namespace freetrain.world
{
	/// <summary>
	/// X、Y、Z の大きさ
	/// </summary>
	public struct Distance
	{
		public int x, y, z;

		public Distance( int x, int y, int z ) { this.x = x; this.y = y; this.z = z; }
	}

	/// <summary>
	/// マップ上のセルの位置
	/// </summary>
	public struct Location
	{
		public int x, y, z;

		public Location( int x, int y, int z ) { this.x = x; this.y = y; this.z = z; }

		public static bool operator ==( Location a, Location b ) { return a.x == b.x && a.y == b.y && a.z == b.z; }
		public static bool operator !=( Location a, Location b ) { return !( a == b ); }
		public override bool Equals( object o ) { return o is Location && this == (Location)o; }
		public override int GetHashCode() { return ( x * 31 + y ) * 31 + z; }
		public override string ToString() { return "(" + x + "," + y + "," + z + ")"; }
	}

	/// <summary>
	/// 8方向。0..7 が N, NE, E, SE, S, SW, W, NW で、北は y - 1、東は x + 1
	/// </summary>
	public class Direction
	{
		static readonly int[] dx = { 0, 1, 1, 1, 0, -1, -1, -1 };
		static readonly int[] dy = { -1, -1, 0, 1, 1, 1, 0, -1 };
		static readonly Direction[] all = {
			new Direction( 0 ), new Direction( 1 ), new Direction( 2 ), new Direction( 3 ),
			new Direction( 4 ), new Direction( 5 ), new Direction( 6 ), new Direction( 7 ) };

		public readonly int index;

		Direction( int index ) { this.index = index; }

		public static Direction get( int index ) { return all[index]; }

		// loc からこの方向に n セル進んだ位置
		internal Location step( Location loc, int n ) {
			return new Location( loc.x + dx[index] * n, loc.y + dy[index] * n, loc.z );
		}
	}

	public class World
	{
		public static World world;

		public readonly Distance size;
		public readonly int waterLevel;
		public readonly List<Station> stations = new List<Station>();
		public readonly List<Platform> platforms = new List<Platform>();
		// セルごとにそこを占めるホーム
		internal readonly Dictionary<Location, Platform> cells = new Dictionary<Location, Platform>();

		public World( Distance size, int waterLevel ) {
			this.size = size;
			this.waterLevel = waterLevel;
		}

		public Location toXYZ( int x, int y, int z ) { return new Location( x, y, z ); }

		public bool isOutsideWorld( Location loc ) {
			return loc.x < 0 || loc.y < 0 || loc.z < 0 || loc.x >= size.x || loc.y >= size.y || loc.z >= size.z;
		}
	}

	/// <summary>
	/// ワールド上の一点
	/// </summary>
	public class WorldLocator
	{
		public readonly World world;
		public readonly Location location;

		public WorldLocator( World world, Location location ) {
			this.world = world;
			this.location = location;
		}
	}
}
