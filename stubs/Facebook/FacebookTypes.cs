// Stand-in for the Facebook Unity SDK's result, delegate and method types that FacebookHelper uses.
namespace Facebook.Unity
{
	/// <summary>Called once FB.Init has finished.</summary>
	public delegate void InitDelegate();

	/// <summary>Called when the SDK covers (false) or uncovers (true) the game.</summary>
	public delegate void HideUnityDelegate(bool isUnityShown);

	/// <summary>Answer callback of an SDK call.</summary>
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public enum HttpMethod
	{
		GET,
		POST,
		DELETE
	}

	/// <summary>Answer of an SDK call: the raw JSON text, or an error message.</summary>
	public interface IResult
	{
		string Error { get; }
		string RawResult { get; }
	}

	public interface ILoginResult : IResult
	{
	}

	public interface IGraphResult : IResult
	{
	}

	public interface IShareResult : IResult
	{
		string PostId { get; }
	}

	internal sealed class FacebookResult : ILoginResult, IGraphResult, IShareResult
	{
		public FacebookResult(string rawResult, string error = null, string postId = null)
		{
			RawResult = rawResult;
			Error = error;
			PostId = postId;
		}

		public string Error { get; private set; }
		public string RawResult { get; private set; }
		public string PostId { get; private set; }
	}
}
