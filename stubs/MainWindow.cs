// 本体ゲームの代役 (stand-in for the host game): its start. It makes a small world, opens a main
// window whose first menu is ファイル, joins the plug-in's menu contributions from plugin.xml as
// the host does, and lists stations and platforms in place of the game's map view.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using freetrain.contributions;
using freetrain.contributions.others;
using freetrain.world;
using freetrain.world.rail;

namespace freetrain
{
	public class MainWindow : Form
	{
		readonly ListBox list = new ListBox();

		MainWindow() {
			Text = "駅データ CSV";
			Size = new System.Drawing.Size( 480, 360 );
			Menu = createMenu( AppDomain.CurrentDomain.BaseDirectory );
			list.Dock = DockStyle.Fill;
			Controls.Add( list );
			// 一覧が世界とずれたら (読込ダイアログで置いた後など) 描き直す。Activated はウィンドウマネージャのない画面では来ない
			Application.Idle += delegate {
				if( list.Items.Count != World.world.stations.Count + World.world.platforms.Count ) refresh();
			};
		}

		/// <summary>
		/// ファイルメニューを作り、プラグインフォルダ dir の plugin.xml にある各メニュー拡張を
		/// そのクラスから &lt;contribution&gt; 要素で作って mergeMenu させる
		/// </summary>
		public static MainMenu createMenu( string dir ) {
			MainMenu menu = new MainMenu();
			menu.MenuItems.Add( "ファイル" );
			XmlDocument doc = new XmlDocument();
			doc.Load( Path.Combine( dir, "plugin.xml" ) );
			foreach( XmlElement e in doc.SelectNodes( "/plug-in/contribution[@type='menu']" ) ) {
				string name = ( (XmlElement)e.SelectSingleNode( "class" ) ).GetAttribute( "name" );
				Type t = Directory.GetFiles( dir, "*.dll" ).Select( f => Assembly.LoadFrom( f ).GetType( name ) ).First( c => c != null );
				( (MenuContribution)Activator.CreateInstance( t, e ) ).mergeMenu( menu );
			}
			return menu;
		}

		void refresh() {
			list.Items.Clear();
			foreach( Station s in World.world.stations )
				list.Items.Add( "駅 " + s.name + " " + s.location );
			foreach( Platform p in World.world.platforms )
				list.Items.Add( "ホーム " + ( p.hostStation == null ? "-" : p.hostStation.name ) + " " + p.location + " 方向 " + p.direction.index + " 長さ " + p.length );
		}

		[STAThread]
		static void Main() {
			World.world = new World( new Distance( 32, 32, 8 ), 2 );
			new Station( "東駅", new Location( 20, 10, 2 ), new StationContribution( "st" ) );
			new Station( "西駅", new Location( 8, 20, 2 ), new StationContribution( "st" ) );
			Application.Run( new MainWindow() );
		}
	}
}
