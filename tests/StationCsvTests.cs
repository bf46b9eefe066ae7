/*
 * Drives the plug-in's two File menu items the way the host start does. The menu is built from
 * plugin.xml beside the plug-in assembly, items are clicked by caption, and loading fills in and
 * submits the import dialog. Each test then checks either the written station.csv or the platforms
 * placed in World.world, which placed() reduces to sorted strings.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using freetrain;
using freetrain.contributions;
using freetrain.world;
using freetrain.world.rail;
using jp.sytelio.file.csv;
using Xunit;

// 両メニュー項目を本体のように組み込み、押して試す。World.world とカレントディレクトリを共有するので一つのクラスで順に走る
public class StationCsvTests
{
	// save_… の世界 (16 x 16 x 4、水面 1) を書いた station.csv: 1 セル 200、y は 16 から数え、z は水面から
	const string CSV =
		"ST,東駅,st\r\n,SB,500,2700,0\r\n" +
		",,FB,300,1600,0,300,2000\r\n" +
		",,FB,1400,2100,0,600,2100\r\n" +
		"ST,西駅,st\r\n,SB,2500,700,0\r\n" +
		",,FB,2500,1400,200,2500,1000\r\n" +
		",,FB,1600,500,0,2200,500\r\n";

	/// <summary>
	/// xUnit makes a new instance for each test, so every test starts in its own empty directory
	/// with a fresh world that holds two stations and no platforms.
	/// </summary>
	public StationCsvTests() {
		Environment.CurrentDirectory = Directory.CreateDirectory( Path.Combine( Path.GetTempPath(), Guid.NewGuid().ToString() ) ).FullName;
		World.world = new World( new Distance( 16, 16, 4 ), 1 );
		new Station( "東駅", new Location( 2, 2, 1 ), new StationContribution( "st" ) );
		new Station( "西駅", new Location( 12, 12, 1 ), new StationContribution( "st" ) );
	}

	// 本体の代役の起動と同じく、プラグインのフォルダの plugin.xml から組み込んだファイルメニュー
	static Menu.MenuItemCollection fileMenu() {
		// MenuItems[0] is the ファイル item, which createMenu adds before it merges the contributions.
		return MainWindow.createMenu( Path.GetDirectoryName( typeof( CSVToStation ).Assembly.Location ) ).MenuItems[0].MenuItems;
	}

	static void click( string caption ) {
		fileMenu().Cast<MenuItem>().Single( i => i.Text == caption ).PerformClick();
	}

	// 駅データ読込 → 取り込み位置に x, y → 実行
	static void load( int x, int y ) {
		click( "駅データ読込" );
		Form form = Application.OpenForms.Cast<Form>().Last( f => f.Text == "取り込み位置" );
		form.Controls["tbxXPos"].Text = x.ToString();
		form.Controls["tbxYPos"].Text = y.ToString();
		( (Button)form.Controls["btnSubmit"] ).PerformClick();
	}

	// 置かれたホーム: "位置 方向 長さ"
	static string[] placed() {
		// The sort is by string, not by number, so "(13,15,1)" comes before "(4,8,1)".
		return World.world.platforms.Select( p => p.location + " " + p.direction.index + " " + p.length ).OrderBy( s => s ).ToArray();
	}

	[Fact]
	public void start_puts_both_items_into_the_file_menu() {
		Assert.Equal( new[] { "駅データ読込", "駅データ保存" }, fileMenu().Cast<MenuItem>().Select( i => i.Text ) );
	}

	[Fact]
	public void save_writes_each_station_then_its_own_platforms_once() {
		// Nearest-station hosting gives 東駅 the first two platforms and 西駅 the last two. Each FB
		// row gives the far end, then the start edge: (3,5,1) east 4 gives x 1400 (7 * 200), y
		// 2100 ((16 - 5) * 200 - 100), then x 600 (3 * 200).
		new ThinPlatform( new Location( 3, 5, 1 ), Direction.get( 2 ), 4, true );
		new ThinPlatform( new Location( 1, 6, 1 ), Direction.get( 4 ), 2, true );
		new ThinPlatform( new Location( 12, 10, 2 ), Direction.get( 0 ), 2, true );
		new ThinPlatform( new Location( 10, 13, 1 ), Direction.get( 6 ), 3, true );

		click( "駅データ保存" );

		Assert.Equal( CSV, File.ReadAllText( "station.csv" ) );
	}

	// 駅名は UTF-8 の日本語。取り込み位置 3, 2 で x に 3、y に 2 ずれる
	[Fact]
	public void load_places_the_platforms_of_the_file_from_the_typed_origin() {
		File.WriteAllText( "station.csv", CSV );

		load( 3, 2 );

		// Positions shift by the typed origin while direction and length are kept, so (3,5,1)
		// becomes (6,7,1).
		Assert.Equal( new[] { "(13,15,1) 6 3", "(15,12,2) 0 2", "(4,8,1) 4 2", "(6,7,1) 2 4" }, placed() );
	}

	// 日本語の駅名の後で、最後の行に改行がない: 読み終わりに行を先頭へ詰め直す
	[Fact]
	public void load_places_a_last_row_without_line_end_after_japanese_names() {
		File.WriteAllText( "station.csv", CSV.TrimEnd() );

		load( 0, 0 );

		Assert.Equal( 4, World.world.platforms.Count );
	}

	[Fact]
	public void load_without_a_file_places_nothing() {
		load( 0, 0 );

		// The constructor's directory is empty, so no station.csv exists.
		Assert.Empty( World.world.platforms );
	}

	[Fact]
	public void load_skips_rows_outside_the_world_or_on_taken_cells() {
		new ThinPlatform( new Location( 3, 5, 1 ), Direction.get( 2 ), 4, true );
		// Platform rows with no ST or SB rows are still placed, and a rejected row places none of
		// its cells, not even the free (5,4,1).
		File.WriteAllText( "station.csv",
			",,FB,4200,2100,0,4000,2100\r\n" +	// (20,5,1): 外
			",,FB,3400,2100,0,3000,2100\r\n" +	// (15,5,1) から東へ 2: 端を越える
			",,FB,1100,2000,0,1100,2400\r\n" +	// (5,4,1) から南へ 2: (5,5,1) は使用中
			",,FB,1700,1600,0,1700,1400\r\n" );	// (8,8,1)

		load( 0, 0 );

		Assert.Equal( new[] { "(3,5,1) 2 4", "(8,8,1) 0 1" }, placed() );
	}

	[Fact]
	public void load_places_rows_that_cross_the_read_buffer_end() {
		// 1 セルのホームを全 256 セルに、y ごとに駅の行を前に置いて: 約 7300 バイト。
		// 最初の 4096 バイトは駅の行の「央」の途中で切れる
		StringBuilder csv = new StringBuilder();
		// CSV y 200 * y - 100 is map y 16 - y, which covers map rows 15 down to 0. A far end of
		// 200 * x + 200 and a start of 200 * x make an eastward one-cell platform at column x.
		for( int y = 1; y <= 16; y++ ) {
			csv.Append( "ST,中央駅中央駅中央駅,st\r\n" );
			for( int x = 0; x < 16; x++ )
				csv.Append( ",,FB," + ( 200 * x + 200 ) + "," + ( 200 * y - 100 ) + ",0," + 200 * x + "," + ( 200 * y - 100 ) + "\r\n" );
		}
		File.WriteAllText( "station.csv", csv.ToString() );

		load( 0, 0 );

		Assert.Equal( 256, World.world.platforms.Count );
	}
}
