using System.Collections.Generic;
using System.Linq;
using SimpleJSON;
using testconsoleflow.FlowColor.Sources.Persistence.CloudSync;

/// <summary>
/// A Facebook player, with where they are in the game when their progress is known: the highest
/// pack they completed a level in and how many levels of it they completed.
/// </summary>
public class FacebookUser
{
	private const string cIdKey = "id";
	private const string cNameKey = "name";
	private const string cProgressKey = "progressLevels";

	public FacebookUser(string id, string name) : this(id, name, string.Empty)
	{
	}

	/// <param name="progressLevels">JSON list of FriendProgress, as the cloud stores it; empty when
	/// unknown.</param>
	public FacebookUser(string id, string name, string progressLevels)
	{
		Id = id;
		Name = name;
		ProgressLevels = progressLevels ?? string.Empty;

		if (ProgressLevels.Length > 0)
		{
			var current = JSON.Parse(ProgressLevels).AsArray.Childs
				.Select(n => FriendProgress.FromJson(n))
				.Where(p => p.completedLevel > 0)
				.OrderBy(p => p.packId)
				.LastOrDefault();
			if (current != null)
			{
				CurrentPackId = current.packId;
				LastLevelCompleted = current.completedLevel;
			}
		}
	}

	public string Id { get; private set; }

	public string Name { get; private set; }

	public string ProgressLevels { get; private set; }

	/// <summary>
	/// 0 when no progress is known.
	/// </summary>
	public int CurrentPackId { get; private set; }

	public int LastLevelCompleted { get; private set; }

	/// <summary>
	/// Same form as PlayerMeta.FacebookAvatarUrl, so the player's own avatar is found under it too.
	/// </summary>
	public string GetProfilePicUrl()
	{
		return string.Format("https://graph.facebook.com/{0}/picture?type=square&height=100&width=100", Id);
	}

	public object GetJson()
	{
		return new Dictionary<string, object>
		{
			{ cIdKey, Id },
			{ cNameKey, Name },
			{ cProgressKey, ProgressLevels }
		};
	}

	public static FacebookUser FromJson(JSONNode node)
	{
		return new FacebookUser(node[cIdKey].Value, node[cNameKey].Value, node[cProgressKey].Value);
	}

	public string toString()
	{
		return string.Format("FacebookUser(Id={0},Name={1},Pack={2},Level={3})", Id, Name, CurrentPackId, LastLevelCompleted);
	}

	public override string ToString()
	{
		return toString();
	}
}
