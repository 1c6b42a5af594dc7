namespace HTTP
{
	/// <summary>
	/// A server's reply to a Request: its status code and its body as text.
	/// </summary>
	public class Response
	{
		public int status;
		public string Text;

		public Response(int status, string text)
		{
			this.status = status;
			this.Text = text;
		}
	}
}
