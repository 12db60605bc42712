/*
 * Wraps two user32 calls, ClientToScreen and MoveWindow, with a sequential POINT struct whose two
 * int fields match the native point layout.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;

static class Win32
{
    [StructLayout( LayoutKind.Sequential )]
    public struct POINT
    {
        public POINT( int x, int y )
        {
            this.X = x;
            this.Y = y;
        }

        public POINT( Point pt )
        {
            // Convert.ToInt32 rounds to the nearest integer, with ties going to the even one, so
            // 2.5 becomes 2 and 3.5 becomes 4.
            this.X = System.Convert.ToInt32( pt.X );
            this.Y = System.Convert.ToInt32( pt.Y );
        }

        public int X;
        public int Y;
    }

    [DllImport( "user32.dll" )]
    internal static extern bool ClientToScreen( IntPtr hWnd, ref POINT lpPoint );

    [DllImport( "user32.dll" )]
    internal static extern bool MoveWindow( IntPtr hWnd, int X, int Y, int nWidth, int nHeight, bool bRepaint );
}
