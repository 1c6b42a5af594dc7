using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;

namespace HTTP
{
	/// <summary>
	/// One HTTP request ("get", or "post" with a form). Send starts it in the background and returns
	/// at once, so the caller polls isDone each frame. Once done, response holds the reply, or null
	/// when no reply came (the server could not be reached). A host in WWW.HostMap is sent where the
	/// map says, as WWW does.
	/// </summary>
	public class Request
	{
		private static readonly HttpClient s_Client = new HttpClient() { Timeout = TimeSpan.FromSeconds(30) };

		private string m_Method;
		private string m_Uri;
		private WWWForm m_Form;
		private volatile bool m_IsDone;
		private Response m_Response;

		public Request(string method, string uri)
		{
			m_Method = method;
			m_Uri = uri;
		}

		public Request(string method, string uri, WWWForm form)
		{
			m_Method = method;
			m_Uri = uri;
			m_Form = form;
		}

		public bool isDone
		{
			get { return m_IsDone; }
		}

		public Response response
		{
			get { return m_Response; }
		}

		public void Send()
		{
			HttpRequestMessage message = new HttpRequestMessage(new HttpMethod(m_Method.ToUpperInvariant()), WWW.Map(m_Uri));
			if (m_Form != null)
			{
				ByteArrayContent content = new ByteArrayContent(m_Form.data);
				foreach (KeyValuePair<string, string> header in m_Form.headers)
				{
					content.Headers.TryAddWithoutValidation(header.Key, header.Value);
				}
				message.Content = content;
			}
			WWW.Track(Task.Run(async () =>
			{
				try
				{
					using (HttpResponseMessage reply = await s_Client.SendAsync(message).ConfigureAwait(false))
					{
						m_Response = new Response(await reply.Content.ReadAsStringAsync().ConfigureAwait(false));
					}
				}
				catch (Exception)
				{
					m_Response = null;
				}
				finally
				{
					message.Dispose();
					m_IsDone = true;
				}
			}));
		}
	}
}
