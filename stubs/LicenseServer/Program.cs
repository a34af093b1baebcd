// Stand-in for the licence server: prints each request and answers INVALID to every one.
using System;
using System.Net;
using System.Text;

namespace LicenseServer
{
	static class Program
	{
		/// <summary>
		/// args[0] is the prefix to listen on, such as http://127.0.0.1:8085/.
		/// </summary>
		static void Main( string[] args )
		{
			HttpListener listener = new HttpListener();
			listener.Prefixes.Add( args[0] );
			listener.Start();
			Console.WriteLine( "Listening on " + args[0] );
			byte[] answer = Encoding.ASCII.GetBytes( "INVALID" );
			while( true )
			{
				HttpListenerContext context = listener.GetContext();
				Console.WriteLine( context.Request.HttpMethod + " " + context.Request.Url );
				context.Response.OutputStream.Write( answer, 0, answer.Length );
				context.Response.Close();
			}
		}
	}
}
