namespace HTTP
{
	/// <summary>
	/// A server's reply to a Request: its body as text.
	/// </summary>
	public class Response
	{
		public string Text;

		public Response(string text)
		{
			this.Text = text;
		}
	}
}
