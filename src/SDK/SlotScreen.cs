using System;
using UnityEngine;

namespace SDK
{
	/// <summary>
	/// The slot machine's reels (SlotMachineConstance.SlotScreenLabelNumber of them, at ScreenRect0..2),
	/// each a shuffled ring of ScreenIconNum symbols (tiles of TextureMgr.SlotSpt() named by the
	/// symbol's number) driven by SlotMachineProvider's screenplay. SetDestination gives the symbol
	/// each reel must stop on; Begin(s, v) starts the reels StartEvent() seconds apart; the reel whose
	/// screenplay finishes stands exactly on its symbol, and OnScreenFinish is called when all stand.
	/// The reels move once a frame, however often Update is called.
	/// </summary>
	[Serializable]
	public class SlotScreen : UIObject
	{
		/// <summary>
		/// One reel: mIndexToPosition[symbol] is where the symbol sits on the ring, mPositionToIndex the
		/// other way. The symbol shown is the one at position -mCurrent (wrapped).
		/// </summary>
		public class SlotLabel
		{
			public Rect rect;
			public int[] mIndexToPosition;
			public int[] mPositionToIndex;
			public double mCurrent;
			public IScreenplay mScreenplay;
			public int mDestination = -1;
			public float mStartTime;
			public bool mStarted;
			public bool mStopped = true;
		}

		[NonSerialized]
		public SlotLabel[] SlotLabels;
		public Delegate OnScreenFinish;
		protected bool mIsLock;
		protected double mS, mV;
		private int mLastFrame = -1;

		public override void Init()
		{
			Rect[] rects = new Rect[] { SlotMachineConstance.ScreenRect0, SlotMachineConstance.ScreenRect1, SlotMachineConstance.ScreenRect2 };
			int number = SlotMachineConstance.ScreenIconNum;
			System.Random ran = new System.Random();
			SlotLabels = new SlotLabel[SlotMachineConstance.SlotScreenLabelNumber];
			for (int i = 0; i < SlotLabels.Length; i++)
			{
				SlotLabel label = new SlotLabel();
				label.rect = rects[i % rects.Length];
				label.mPositionToIndex = new int[number];
				label.mIndexToPosition = new int[number];
				for (int j = 0; j < number; j++)
					label.mPositionToIndex[j] = j;
				for (int j = number - 1; j > 0; j--)
				{
					int k = ran.Next(0, j + 1);
					int t = label.mPositionToIndex[j];
					label.mPositionToIndex[j] = label.mPositionToIndex[k];
					label.mPositionToIndex[k] = t;
				}
				for (int j = 0; j < number; j++)
					label.mIndexToPosition[label.mPositionToIndex[j]] = j;
				label.mCurrent = SlotMachineConstance.SlotScreenCurrentValueDefault;
				label.mScreenplay = SlotMachineProvider.Instance().ProvideScreenplay();
				label.mScreenplay.Init();
				label.mScreenplay.SetValue("number", (double)number);
				SlotLabel reel = label;
				label.mScreenplay.OnFinish = new Action(delegate() { OnReelFinish(reel); });
				SlotLabels[i] = label;
			}
			mIsLock = false;
		}

		/// <summary>
		/// destinations[i]: the symbol reel i stops on.
		/// </summary>
		public virtual void SetDestination(double[] destinations)
		{
			for (int i = 0; i < SlotLabels.Length && i < destinations.Length; i++)
			{
				SlotLabel label = SlotLabels[i];
				label.mDestination = label.mIndexToPosition[(int)destinations[i]];
				label.mScreenplay.SetValue("current", label.mCurrent);
				label.mScreenplay.SetValue("destination", (double)label.mDestination);
			}
		}

		public virtual void Begin(double s, double v)
		{
			if (mIsLock)
				return;
			mS = s;
			mV = v;
			for (int i = 0; i < SlotLabels.Length; i++)
			{
				SlotLabels[i].mStartTime = Time.time + (float)(i * SlotMachineProvider.Instance().StartEvent());
				SlotLabels[i].mStarted = false;
				SlotLabels[i].mStopped = false;
			}
		}

		public virtual void Lock()
		{
			mIsLock = true;
		}

		public virtual void UnLock()
		{
			mIsLock = false;
		}

		public override void Update()
		{
			if (SlotLabels == null || mLastFrame == Time.frameCount)
				return;
			mLastFrame = Time.frameCount;
			for (int i = 0; i < SlotLabels.Length; i++)
			{
				SlotLabel label = SlotLabels[i];
				if (label.mStopped)
					continue;
				if (!label.mStarted)
				{
					if (Time.time < label.mStartTime)
						continue;
					label.mStarted = true;
					label.mScreenplay.Begin(mS, mV, 0);
				}
				label.mScreenplay.SetValue("current", label.mCurrent);
				label.mScreenplay.Update();
				if (!label.mStopped)
					label.mCurrent -= label.mScreenplay.data.deltaS;
			}
		}

		private void OnReelFinish(SlotLabel label)
		{
			if (label.mDestination >= 0)
				label.mCurrent = -label.mDestination;
			label.mStopped = true;
			for (int i = 0; i < SlotLabels.Length; i++)
			{
				if (!SlotLabels[i].mStopped)
					return;
			}
			UIElement.CallHandler(OnScreenFinish);
		}

		public override int Draw()
		{
			if (!visible || SlotLabels == null)
				return 0;
			TileSprite sprite = TextureMgr.instance().SlotSpt();
			int number = SlotMachineConstance.ScreenIconNum;
			for (int i = 0; i < SlotLabels.Length; i++)
			{
				SlotLabel label = SlotLabels[i];
				float height = label.rect.height / 3;
				double shown = SlotMachineProvider.Instance().GetCoodinates(-label.mCurrent, number);
				int first = (int)Math.Floor(shown);
				GUI.BeginGroup(label.rect);
				for (int j = first - 2; j <= first + 2; j++)
				{
					int position = (int)SlotMachineProvider.Instance().GetCoodinates(j, number);
					float y = label.rect.height / 2 - height / 2 + (float)(shown - j) * height;
					if (y <= -height || y >= label.rect.height)
						continue;
					sprite.GetTile(label.mPositionToIndex[position].ToString()).Draw(new Rect(0, y, label.rect.width, height));
				}
				GUI.EndGroup();
			}
			return 0;
		}
	}
}
