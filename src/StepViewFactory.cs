/*
 * Chooses the view class for a step: story-card steps get FTEStoryCardStepView and every other
 * type gets FTEStepView. The view is returned without being configured.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class StepViewFactory
{
	[NonSerialized]
	private static StepViewFactory _instance;

    /// <summary>
    /// Created on first call and reused afterwards.
    /// </summary>
    public static StepViewFactory getInstance()
    {
        if (_instance == null)
        {
            _instance = new StepViewFactory();
        }
        return _instance;
    }
	
	public virtual FTEStepView creatStepView ( StepVO stepVO  )
	{
		FTEStepView stepView = null;
		if (stepVO.type == FTEConstant.StepType.ST_StoryCard)
		{
			stepView = new FTEStoryCardStepView();
		}
		else
		{
			stepView = new FTEStepView();
		}
		
		return stepView;
	}
}
