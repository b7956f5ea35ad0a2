/*
 * Packs a pipe request into a fixed buffer of 102480 bytes. The method name is written as UTF-16
 * into the first 80 bytes and the payload as UTF-8 from offset 80; unused bytes stay zero.
 */
using System;
using System.Text;

using System.Security.Permissions;
namespace RelayOutput.Uploader
{
	[PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
	public class PipeRequest
	{
		private readonly string _method;
		private readonly string _payload;

		private const int TASKBUFFERBYTES = 80;
		public const int PIPEBUFFERBYTES = 102400;
		public PipeRequest(string method, string payload)
		{
			_method = method;
			_payload = payload;
		}

		public byte[] GetBuffer()
		{
			// The payload has to fit in 102400 bytes, or Array.Copy throws. A method name over 40
			// characters would run into the payload area.
			var buf = new byte[PIPEBUFFERBYTES + TASKBUFFERBYTES];
			
			Array.Copy(Encoding.Unicode.GetBytes(_method), 0, buf, 0, Encoding.Unicode.GetBytes(_method).Length);	// Any buffer less than 40 characters (80 bytes) is going to be padded with \0 at the end
			Array.Copy(Encoding.UTF8.GetBytes(_payload), 0, buf, TASKBUFFERBYTES, Encoding.UTF8.GetBytes(_payload).Length);

			return buf;
		}
	}
}
