// 本体ゲームの代役 (stand-in for the host game): stations and thin platforms, with only the
// members that the plug-in, the start and the tests use.
using freetrain.contributions;

namespace freetrain.world.rail
{
	public class Station
	{
		public readonly string name;
		public readonly Location location;
		public readonly StationContribution type;

		// 作った駅は World.world に加わる
		public Station( string name, Location location, StationContribution type ) {
			this.name = name;
			this.location = location;
			this.type = type;
			World.world.stations.Add( this );
		}
	}

	public abstract class Platform
	{
		public readonly Location location;
		public readonly Direction direction;
		public readonly int length;
		public readonly Station hostStation;

		// location から direction へ length セルを占め、いちばん近い駅に属する (駅がなければ null)
		protected Platform( Location location, Direction direction, int length ) {
			this.location = location;
			this.direction = direction;
			this.length = length;
			foreach( Station s in World.world.stations )
				if( hostStation == null || distance2( s.location ) < distance2( hostStation.location ) )
					hostStation = s;
			for( int i = 0; i < length; i++ )
				World.world.cells[ direction.step( location, i ) ] = this;
			World.world.platforms.Add( this );
		}

		int distance2( Location l ) {
			int x = l.x - location.x, y = l.y - location.y, z = l.z - location.z;
			return x * x + y * y + z * z;
		}

		// loc を占めるホーム。なければ null
		public static Platform get( Location loc ) {
			Platform p;
			World.world.cells.TryGetValue( loc, out p );
			return p;
		}
	}

	public class ThinPlatform : Platform
	{
		// プラグインは読まない。与えられたまま持つ
		public readonly bool flag;

		public ThinPlatform( Location location, Direction direction, int length, bool flag )
			: base( location, direction, length ) {
			this.flag = flag;
		}

		// 偶数方向で、どのセルもワールドの中にあり、ホームがないときだけ置ける
		public static bool canBeBuilt( Location location, Direction direction, int length ) {
			if( direction.index % 2 != 0 ) return false;
			for( int i = 0; i < length; i++ ) {
				Location l = direction.step( location, i );
				if( World.world.isOutsideWorld( l ) || get( l ) != null ) return false;
			}
			return true;
		}
	}
}
