using System;
using	System.Runtime.InteropServices;

/* --------------------------------------------------------------------
   FTary2csv.DLL との接続クラス
   -------------------------------------------------------------------- */
namespace jp.sytelio.file.csv
{
	/* ----------------------------------------------------------------
	   FTary2csv.DLL との接続クラス
	   ---------------------------------------------------------------- */
	partial class CFTary2csv
	{
		/// <summary>
		/// Entry points are bound by their decorated C++ names, so a change to any native signature
		/// or calling convention breaks the binding even when the C# declaration still compiles.
		/// </summary>
		[DllImport("FTary2csv.dll", EntryPoint="?FT_CreateFile_READ@@YAPAXXZ")]
			public static extern IntPtr FT_CreateFile_READ();			
		[DllImport("FTary2csv.dll", EntryPoint="?FT_CloseHandle@@YAHPAX@Z")]
			public static extern int FT_CloseHandle(IntPtr h);
		/// <summary>
		/// Fills lpBuffer from byte idx with up to nNumberOfBytesToRead bytes, and the rest of a
		/// character cut at their end, and reports the count in lpNumberOfBytesRead; the caller
		/// keeps reading while the return is greater than zero.
		/// </summary>
		[DllImport("FTary2csv.dll", EntryPoint="?FT_ReadFile@@YAHPAXPADHHPAH@Z")]
			public static extern int FT_ReadFile(
				IntPtr h, System.Text.StringBuilder lpBuffer, int idx, int nNumberOfBytesToRead, 
				ref int lpNumberOfBytesRead );
		/// <summary>
		/// Splits src into at most eight fields written into caller-sized buffers, and returns the
		/// field count that the caller compares against 2.
		/// </summary>
		[DllImport("FTary2csv.dll", EntryPoint="?FT_division@@YAHPAD00000000@Z")]
			public static extern int FT_division(
				System.Text.StringBuilder src,
	 			System.Text.StringBuilder cpOut0,
				System.Text.StringBuilder cpOut1,
				System.Text.StringBuilder cpOut2,
				System.Text.StringBuilder cpOut3,
				System.Text.StringBuilder cpOut4,
				System.Text.StringBuilder cpOut5,
				System.Text.StringBuilder cpOut6,
				System.Text.StringBuilder cpOut7 );
		[DllImport("FTary2csv.dll", EntryPoint="?FT_atoi@@YAHPBD@Z")]
			public static extern int FT_atoi(System.Text.StringBuilder str);
		[DllImport("FTary2csv.dll", EntryPoint="?FT_lstrcmp@@YAHPBD0@Z")]
			public static extern int FT_lstrcmp(System.Text.StringBuilder lpString1, System.String lpString2);
	}
}
