/*
 * Sets its object's active state when enabled, according to two platform lists. Only the google
 * flag is set, so only GooglePlay entries count. A GooglePlay entry in ActivePlatforms turns the
 * object on, a GooglePlay entry in DeActivePlatforms then turns it off, and having neither leaves
 * it off.
 */
using UnityEngine;

public class PlatformDependent : MonoBehaviour
{
	public enum EPlatform
	{
		GameCircle,
		GooglePlay,
		Android,
		iOS,
	}

	public EPlatform[] ActivePlatforms;
	public EPlatform[] DeActivePlatforms;
	public bool bDestroy;

	void OnEnable()
	{
		var amazon = false;
		var google = false;
		var android = false;
		var ios = false;

		google = true;

		var active = false;

		foreach (var platform in ActivePlatforms)
		{
			if (platform == EPlatform.GameCircle && amazon ||
				platform == EPlatform.GooglePlay && google ||
				platform == EPlatform.Android && android ||
				platform == EPlatform.iOS && ios)
			{
				active = true;
				break;
			}
		}

		foreach (var platform in DeActivePlatforms)
		{
			if (platform == EPlatform.GameCircle && amazon ||
				platform == EPlatform.GooglePlay && google ||
				platform == EPlatform.Android && android ||
				platform == EPlatform.iOS && ios)
			{
				active = false;
				break;
			}
		}

		gameObject.SetActive(active);

		// With bDestroy, an object the lists turned off is removed.
		if (bDestroy && !active)
		{
			Destroy(gameObject);
		}
	}
}
