using System;
using System.Net;

namespace FixManager.Model
{
	/// <summary>
	/// A web client whose requests time out after Timeout milliseconds.
	/// </summary>
	public class TimedWebClient : WebClient
	{
		public int Timeout { get; set; }

		public TimedWebClient() : this(3000)
		{
		}

		public TimedWebClient(int timeout)
		{
			Timeout = timeout;
		}

		protected override WebRequest GetWebRequest(Uri address)
		{
			WebRequest request = base.GetWebRequest(address);
			request.Timeout = Timeout;
			return request;
		}
	}
}
