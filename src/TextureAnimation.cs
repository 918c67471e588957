using System;
using UnityEngine;

/// <summary>
/// Plays frames on a label: frame i (1..frameCount) is the picture name + i, a tile of the label's
/// atlas when the label draws a tile, else the texture of that name and type (TextureType).
/// timePerFrame seconds a frame; a loop starts over, otherwise endDel after the last frame.
/// </summary>
[Serializable]
public class TextureAnimation : IAnimation
{
	public float timePerFrame = 0.1f;
	protected string frameName;
	protected string textureType;
	protected int frameCount;
	protected int shownFrame;

	public static TextureAnimation StartAnim(Label obj, bool isLoop, string name, string textureType, int frameCount, Action endDel)
	{
		TextureAnimation anim = Attach<TextureAnimation>(obj);
		anim.frameName = name;
		anim.textureType = textureType;
		anim.frameCount = frameCount;
		anim.shownFrame = 0;
		anim.PlayAnim(isLoop, ToCallable(endDel));
		anim.Show(1);
		return anim;
	}

	public override void Update()
	{
		if (isFinish || frameCount <= 0)
			return;
		int frame = (int)((Time.time - beginTime) / timePerFrame);
		if (frame >= frameCount && !isLoop)
		{
			Finish();
			return;
		}
		Show(frame % frameCount + 1);
	}

	private void Show(int frame)
	{
		Label label = target as Label;
		if (label == null || frame == shownFrame)
			return;
		shownFrame = frame;
		if (label.useTile && label.tile != null)
			label.tile.name = frameName + frame;
		else
			label.mystyle.normal.background = TextureMgr.instance().LoadTexture(frameName + frame, textureType);
	}
}
