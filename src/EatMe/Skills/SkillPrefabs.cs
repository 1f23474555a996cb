/*
 * Pairs a resource path string with a Unity ResourceRequest load handle.
 */
using UnityEngine;

namespace EatMe.Skills
{	
	public class SkillPrefabs
	{
		public string resourcePath;
		public ResourceRequest request;
	}
}
