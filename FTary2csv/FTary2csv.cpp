/* --------------------------------------------------------------------
   FTary2csv: 駅データ (station.csv) を読み書きするプラグインのネイティブヘルパ
   C# 側 CFTary2csv は装飾名で呼ぶ。jp.sytelio.file.csv.dll.config の
   dllentry がそれをここの名前に写す
   -------------------------------------------------------------------- */
#include <cstdio>
#include <cstdlib>
#include <cstring>

extern "C" {

// カレントディレクトリの station.csv を読み込み用に開く。開けなければ NULL
void *FT_CreateFile_READ()
{
	return fopen( "station.csv", "rb" );
}

// カレントディレクトリに station.csv を作る (あれば空にする)。できなければ NULL
void *FT_CreateFile_WRITE()
{
	return fopen( "station.csv", "wb" );
}

int FT_CloseHandle( void *h )
{
	return h != NULL && fclose( (FILE *)h ) == 0;
}

// buf[idx] から n バイト読み、最後の文字が割れていればその残りも読んで、buf[idx + 読んだ数] を
// NUL にする。読んだ数を返す (割れた UTF-8 だと Mono は C# の StringBuilder を前のままにする)
int FT_ReadFile( void *h, char *buf, int idx, int n, int *read )
{
	*read = h != NULL ? (int)fread( buf + idx, 1, n, (FILE *)h ) : 0;
	unsigned char	*end = (unsigned char *)buf + idx + *read;
	int	k = 1;
	while( k < *read && k < 4 && ( end[-k] & 0xC0 ) == 0x80 ) k++;
	int	len = *read == 0 ? 0 : end[-k] >= 0xF0 ? 4 : end[-k] >= 0xE0 ? 3 : end[-k] >= 0xC0 ? 2 : 1;
	if( len > k ) *read += (int)fread( end, 1, len - k, (FILE *)h );
	buf[idx + *read] = '\0';
	return *read;
}

// src をカンマで最大 8 項目に分け、各バッファへ (最大 255 文字) 写す。項目数を返す
int FT_division( char *src, char *o0, char *o1, char *o2, char *o3, char *o4, char *o5, char *o6, char *o7 )
{
	char	*out[8] = { o0, o1, o2, o3, o4, o5, o6, o7 };
	int	n = 0;

	for( int i = 0; i < 8; i++ ){
		size_t	len = src != NULL ? strcspn( src, "," ) : 0;
		if( len > 255 ) len = 255;
		if( src != NULL ){
			memcpy( out[i], src, len );
			n++;
			src = strchr( src, ',' );
			if( src != NULL ) src++;
		}
		out[i][len] = '\0';
	}
	return n;
}

int FT_atoi( const char *s )
{
	return atoi( s );
}

int FT_lstrcmp( const char *a, const char *b )
{
	return strcmp( a, b );
}

// 駅: "ST,名前,種類" と、セル中心 (1 セル 200) の "SB,X,Y,Z"
int FT_WriteSTB( void *h, char *name, int x, int y, int z, char *id )
{
	if( h == NULL ) return 0;
	return fprintf( (FILE *)h, "ST,%s,%s\r\n,SB,%d,%d,%d\r\n", name, id, 200 * x + 100, 200 * y - 100, 200 * z ) > 0;
}

// ホーム: 最初のセルの手前の端から 200 * len 先まで。"FB,終点X,終点Y,Z,始点X,始点Y"
// 方向 0 は +Y、2 は +X、4 は -Y、6 は -X (奇数はその間)
int FT_WritePFB( void *h, int x, int y, int z, int d, int len )
{
	static const int	dx[8] = { 0, 1, 1, 1, 0, -1, -1, -1 };
	static const int	dy[8] = { 1, 1, 0, -1, -1, -1, 0, 1 };

	if( h == NULL ) return 0;
	int	sx = 200 * x + 100 - 100 * dx[d];
	int	sy = 200 * y - 100 - 100 * dy[d];
	return fprintf( (FILE *)h, ",,FB,%d,%d,%d,%d,%d\r\n", sx + 200 * len * dx[d], sy + 200 * len * dy[d], 200 * z, sx, sy ) > 0;
}

}
