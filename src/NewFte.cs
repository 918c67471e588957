using System;
using Boo.Lang;

/// <summary>
/// One running tutorial of the newer kind (NewFteMgr's): it goes through its data's steps in
/// order (NewFteData.StepDatas, sorted by id), one NewFteStep at a time. A finished step tells the
/// server when its data says so (IsNotifyServer); after the last one the tutorial tells the server
/// it is finished and hands itself to its done callable (NewFteMgr.OnFteDone). Only the active
/// tutorial (the one whose menu is on top) shows its guides.
/// </summary>
[Serializable]
public class NewFte
{
	private NewFteData fteData;
	private NewFteStep currStep;
	private int stepIndex = -1;
	private bool isActive;
	private ICallable doneDelegate;

	public NewFte(NewFteData data)
	{
		fteData = data;
	}

	public virtual NewFteData FteData
	{
		get { return fteData; }
	}

	public virtual NewFteStep CurrStep
	{
		get { return currStep; }
	}

	public virtual NewFteStepData CurrStepData
	{
		get { return currStep == null ? null : currStep.StepData; }
	}

	public virtual bool IsActive
	{
		get { return isActive; }
	}

	public virtual void SetDoneDelegate(ICallable del)
	{
		doneDelegate = del;
	}

	public virtual void Begin()
	{
		isActive = true;
		BeginStep(0);
	}

	private void BeginStep(int index)
	{
		stepIndex = index;
		if (index >= fteData.StepDatas.Count)
		{
			// Over: no step answers requests any more (the finish report goes to the server).
			currStep = null;
			isActive = false;
			NewFteMgr.Instance().UnityNetReqFteFinish(fteData.id);
			if (doneDelegate != null)
				doneDelegate.Call(new object[] { this });
			return;
		}
		currStep = new NewFteStep(fteData.StepDatas[index]);
		currStep.SetDoneDelegate(new CallableDelegate(new Action<NewFteStep>(OnStepDone)));
		currStep.Begin(fteData.id);
	}

	private void OnStepDone(NewFteStep step)
	{
		if (step != currStep)
			return;
		if (step.StepData.isNotifyServer)
			NewFteMgr.Instance().UnityNetReqFteStepFinish(fteData.id, step.StepData.id);
		BeginStep(stepIndex + 1);
	}

	/// <summary>
	/// Shows or hides the current step's guides (the tutorial whose menu is on top is active).
	/// </summary>
	public virtual void ForceActive(bool active)
	{
		isActive = active;
		if (currStep != null)
			currStep.Active(active);
	}

	/// <summary>
	/// A step whose complete conditions all hold ends at once, whatever its guide waits for.
	/// </summary>
	public virtual void Update()
	{
		if (!isActive || currStep == null || currStep.IsDone)
			return;
		NewFteConditions complete = currStep.StepData.completeConditions;
		if (complete == null || complete.AndConditions.Count == 0)
			return;
		foreach (NewFteCondition condition in complete.AndConditions)
		{
			if (!condition.IsReached())
				return;
		}
		currStep.ForceComplete();
	}
}
