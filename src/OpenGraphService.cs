/*
 * Keeps a list of Open Graph stories set in the inspector and publishes one to Facebook when the
 * user is logged in. If no story matches, only a log line is written. If the user is not logged
 * in, nothing happens. The result of the request is only logged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EatMe.Scripts.Util;
using Facebook.Unity;
using BranoVex.Util;

[System.Serializable]
public class OpenGraphStory
{
	public OpenGraphStoryType ogType;
	public OpenGraphService.OpenGraphActionType ogAction;
	public OpenGraphService.OpenGraphObjectType ogObject;
	public string url;
}

public class OpenGraphService : MonoSingleton<OpenGraphService>
{
	public string urlPrefix;

	public enum OpenGraphActionType
	{
		start,
		unlock
	}

	public enum OpenGraphObjectType
	{
		game,
		fish
	}
		
	public List<OpenGraphStory> OpenGraphStoryList = new List<OpenGraphStory>();

	public void ShareOpenGraphStory(OpenGraphStoryType storyType)
	{
		// If several entries share a type, the first one is used.
		OpenGraphStory storyObject = OpenGraphStoryList.FirstOrDefault(x => x.ogType == storyType);

		if (storyObject == null)
		{
			Debug.Log("Story Object is null....!");
			return;
		}

		// The single property has the object enum's name as its key and urlPrefix plus the story
		// url as its value. For example, object fish with url "f1" gives the key "fish".
		var properties = new Dictionary<string, string>
			{ { storyObject.ogObject.ToString(), urlPrefix + string.Empty + storyObject.url } };

		if (FB.IsLoggedIn)
		{
			// The action enum's name becomes the path suffix, so start posts to
			// "me/eatme-io:start".
			FB.API(string.Format("me/eatme-io:{0}",storyObject.ogAction), HttpMethod.POST, response =>
			{
				if (response.Error == null)
					Debug.Log("FB Published OG " + storyObject.ogAction + " Response : " + response.RawResult);
				else
					Debug.Log("FB Error while publishing OG " + storyObject.ogAction +" error : " + response.Error);
			}, properties
			);
		}
	}
}
