using System;
using UnityEngine;

/// <summary>
/// Clouds drifting over the city and the fields: cloudNum copies of the prefab "Effect/Cloud/Cloud"
/// at height y, moving along x across the scene's range (x: world x, y: world z) and coming back
/// in at its left edge.
/// </summary>
[Serializable]
public class CloudMgr
{
	public int cloudNum = 3;
	public float speed = 0.5f;
	public float y = 70;

	private Rect range;
	private bool enable;
	private UnityScript.Lang.Array clouds = new UnityScript.Lang.Array();

	public void init()
	{
		reset();
		enable = false;
	}

	public void setRange(Rect r)
	{
		range = r;
	}

	public bool isEnabled()
	{
		return enable;
	}

	public void setEnable(bool e)
	{
		enable = e;
		foreach (GameObject cloud in clouds)
			if (cloud != null)
				cloud.SetActive(e);
	}

	/// <summary>
	/// Removes the clouds; Update makes new ones.
	/// </summary>
	public void reset()
	{
		foreach (GameObject cloud in clouds)
			if (cloud != null)
				UnityEngine.Object.Destroy(cloud);
		clouds.Clear();
	}

	public void Update()
	{
		if (!enable || range.width <= 0)
			return;
		while (clouds.length < cloudNum)
		{
			GameObject cloud = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Effect/Cloud/Cloud", typeof(GameObject)));
			cloud.transform.position = new Vector3(UnityEngine.Random.Range(range.xMin, range.xMax), y, UnityEngine.Random.Range(range.yMin, range.yMax));
			clouds.Push(cloud);
		}
		for (int i = 0; i < clouds.length; i++)
		{
			GameObject cloud = clouds[i] as GameObject;
			if (cloud == null)
			{
				clouds.RemoveAt(i--);
				continue;
			}
			Vector3 pos = cloud.transform.position;
			pos.x += speed * Time.deltaTime;
			if (pos.x > range.xMax)
			{
				pos.x = range.xMin;
				pos.z = UnityEngine.Random.Range(range.yMin, range.yMax);
			}
			cloud.transform.position = pos;
		}
	}
}
