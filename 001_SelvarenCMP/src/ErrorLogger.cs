/*
 * Appends one tab-separated line, the content and then the local time, to a per-IP text file in
 * the user's Personal folder. When the file does not exist yet, the header line goes in first.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace Selvaren.CMP
{
	public class ErrorLogger
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		static public void Log(string ip, string header, string content)
		{
			string fname = string.Format(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "errorlog_{0}.txt"), ip.Replace('.', '_'));

			// This must be checked before AppendText, because AppendText creates the file.
			bool b_new = (!File.Exists(fname)) ? true : false;
			
			TextWriter tw = File.AppendText(fname);
			if (b_new)
			{
				header += "\tRecorded_Time";
				tw.WriteLine(header);
			}
			string log_msg = string.Format("{0}\t{1}", content, DateTime.Now.ToString());
			tw.WriteLine(log_msg);
			tw.Close();
		}
	}
}
