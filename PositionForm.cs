/*
 * Shows a small dialog that asks where the import starts and shows the map sizes from the
 * importer's last scan. It reads those sizes from the CSVToStation it is given, so it has to be
 * built after renewLZYX has run, as onClick does. Submit parses both boxes and hands the numbers
 * to exec, which closes this form itself; cancel only closes the form.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using freetrain.world;

namespace jp.sytelio.file.csv {
	/// <summary>
	/// PositionForm は取り込み起点指定ダイアログボックスです。
	/// </summary>
public class PositionForm : Form {

	private TextBox	tbxXPos;
	private TextBox	tbxYPos;
	private Button	btnSubmit;
	private Button	btnCancel;

	/// <summary>
	/// The importer whose scan fields fill the label and whose exec runs on submit.
	/// </summary>
	private CSVToStation	m_cts;

	public PositionForm( CSVToStation obj )
	{
		m_cts = obj;

		// Every control below is placed at absolute pixel points inside this 250 by 250 window.
		Size = new Size( 250, 250 );
		Text = "取り込み位置";
		
		//---------------------------------------------------------------------
		//	ラベルを追加
		//---------------------------------------------------------------------
		Label	l_Setting = new Label();
		l_Setting.Location = new Point( 12, 12 );
		l_Setting.Name = "lbSt";
		l_Setting.Size = new Size( 220, 80 );
		// The text is built once, so it shows the scan made just before this form was created and
		// never refreshes.
		l_Setting.Text = "現在マップ情報\n　Worldマップサイズ X=" + m_cts.m_wx + " Y=" + m_cts.m_wy + "\n　Locationマップサイズ X=" + m_cts.m_lx + " Y=" + m_cts.m_ly;
		Controls.Add( l_Setting );

		//---------------------------------------------------------------------
		//	ラベルを追加
		//---------------------------------------------------------------------
		Label	l_Position = new Label();
		// Heading for the two offset boxes, placed under the map information.
		l_Position.Location = new Point( 12, 96 );
		l_Position.Name = "lbPo";
		l_Position.Size = new Size( 100, 16 );
		l_Position.Text = "取り込み開始位置";
		Controls.Add( l_Position );

		//---------------------------------------------------------------------
		//	ラベルを追加
		//---------------------------------------------------------------------
		Label	l_XPos = new Label();
		l_XPos.Location = new Point( 24, 114 );
		l_XPos.Name = "lbXP";
		l_XPos.Size = new Size( 20, 16 );
		l_XPos.Text = "X=";
		Controls.Add( l_XPos );
		
		//---------------------------------------------------------------------
		//	テキストボックスを追加
		//---------------------------------------------------------------------
		tbxXPos = new TextBox();
		// Both boxes start at 0, so submitting them unchanged places the file with no offset.
		tbxXPos.Location = new Point( 48, 112 );
		tbxXPos.Name = "tbxXPos";
		tbxXPos.Size = new Size( 32, 20 );
		tbxXPos.Text = "0";
		Controls.Add( tbxXPos );
		
		//---------------------------------------------------------------------
		//	ラベルを追加
		//---------------------------------------------------------------------
		Label	l_YPos = new Label();
		l_YPos.Location = new Point( 104, 114 );
		l_YPos.Name = "lbYP";
		l_YPos.Size = new Size( 20, 16 );
		l_YPos.Text = "Y=";
		Controls.Add( l_YPos );
		
		//---------------------------------------------------------------------
		//	テキストボックスを追加
		//---------------------------------------------------------------------
		tbxYPos = new TextBox();
		tbxYPos.Location = new Point( 128, 112 );
		tbxYPos.Name = "tbxYPos";
		tbxYPos.Size = new Size( 32, 20 );
		tbxYPos.Text = "0";
		Controls.Add( tbxYPos );
		
		//---------------------------------------------------------------------
		//	ボタン「実行」を追加
		//---------------------------------------------------------------------
		btnSubmit = new Button();
		// Neither button sets a Size, so both keep the default Button size.
		btnSubmit.Location = new Point( 20, 160 );
		btnSubmit.Name = "btnSubmit";
		btnSubmit.Text = "実行";
		Controls.Add( btnSubmit );
		
		//---------------------------------------------------------------------
		//	ボタン「実行」がクリックされた
		//---------------------------------------------------------------------
		btnSubmit.Click += new EventHandler( onClick_btnSubmit );
		
		//---------------------------------------------------------------------
		//	ボタン「中止」を追加
		//---------------------------------------------------------------------
		btnCancel = new Button();
		btnCancel.Location = new Point( 120, 160 );
		btnCancel.Name = "btnCancel";
		btnCancel.Text = "中止";
		Controls.Add( btnCancel );
		
		//---------------------------------------------------------------------
		//	ボタン「中止」がクリックされた
		//---------------------------------------------------------------------
		btnCancel.Click += new EventHandler( onClick_btnCancel );
	}

	/// <summary>
	/// submitボタンがクリックされたときの処理
	/// </summary>
	private void onClick_btnSubmit( object sender, EventArgs e ) {
		// The offsets are whole cells, added to each converted platform position.
		int		intX;
		int		intY;

		// int.Parse throws FormatException for empty or non-numeric text, so exec is not reached.
		intX = int.Parse(tbxXPos.Text);
		intY = int.Parse(tbxYPos.Text);
		
		// exec closes this form before it reads the file, so the placement runs after the dialog
		// is gone.
		m_cts.exec( intX, intY );
	}

	/// <summary>
	/// cancelボタンがクリックされたときの処理
	/// </summary>
	private void onClick_btnCancel( object sender, EventArgs e ) {

		// Cancelling only closes the form; the file handle opened before it was shown is closed
		// at the next 駅データ読込.
		Close();
	}
}
}
