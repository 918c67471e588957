using System;
using UnityEngine;

/// <summary>
/// Birds flying over the city and the fields: birdNum copies of the prefab "Effect/Bird/Bird" at
/// height y, crossing the scene's range (x: world x, y: world z) diagonally and starting again at a
/// random point of its left edge. Their size follows the camera's zoom (setRange's scale).
/// </summary>
[Serializable]
public class BirdMgr
{
	public int birdNum = 2;
	public float speed = 1.5f;
	public float y = 65;

	private Rect range;
	private float scale = 1;
	private bool enable;
	private UnityScript.Lang.Array birds = new UnityScript.Lang.Array();

	public void init()
	{
		reset();
		enable = false;
	}

	public void setRange(Rect r, float scaleFactor)
	{
		range = r;
		scale = scaleFactor;
		foreach (GameObject bird in birds)
			if (bird != null)
				bird.transform.localScale = new Vector3(scale, scale, scale);
	}

	public bool isEnabled()
	{
		return enable;
	}

	public void setEnable(bool e)
	{
		enable = e;
		foreach (GameObject bird in birds)
			if (bird != null)
				bird.SetActive(e);
	}

	/// <summary>
	/// Removes the birds; Update makes new ones.
	/// </summary>
	public void reset()
	{
		foreach (GameObject bird in birds)
			if (bird != null)
				UnityEngine.Object.Destroy(bird);
		birds.Clear();
	}

	public void Update()
	{
		if (!enable || range.width <= 0)
			return;
		while (birds.length < birdNum)
		{
			GameObject bird = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Effect/Bird/Bird", typeof(GameObject)));
			bird.transform.position = new Vector3(range.xMin, y, UnityEngine.Random.Range(range.yMin, range.yMax));
			bird.transform.localScale = new Vector3(scale, scale, scale);
			birds.Push(bird);
		}
		for (int i = 0; i < birds.length; i++)
		{
			GameObject bird = birds[i] as GameObject;
			if (bird == null)
			{
				birds.RemoveAt(i--);
				continue;
			}
			Vector3 pos = bird.transform.position;
			pos.x += speed * Time.deltaTime;
			pos.z += speed * 0.5f * Time.deltaTime;
			if (pos.x > range.xMax || pos.z > range.yMax)
			{
				pos.x = range.xMin;
				pos.z = UnityEngine.Random.Range(range.yMin, range.yMax);
			}
			bird.transform.position = pos;
		}
	}
}
