/*
 * Shows one gear item's information above a row of StonePanel slots, one slot per skill of an Arm.
 * SetUIData passes the data to the item widget and fills the slots from its arm, while OnPush
 * fills them from GearData's current Arm. Init initializes each slot and registers it with
 * GestureManager for touch input. OnPopOver releases the item and the slots, then the panel
 * itself.
 */
using System;

[Serializable]
public class MountPanel : UIObject
{
    public KnightInfoEquipItem item;
    public StonePanel[] panels;
	
	
    public override void Init()
    {
        InitPanel();
    }
	
    void  InitPanel()
    {
        for(var i = 0; i < panels.Length; i++)
        {
            panels[i].Init();
            
            // Registration lets each slot receive touches through GestureManager.
            GestureManager.Instance().RegistTouchable(panels[i]);
        }
    }
	
    void  UpdatePanels()
    {
        for(int i = 0; i < panels.Length; i++) panels[i].Update();
    }
	
    void  DrawPanels()
    {
        for(int i = 0; i < panels.Length; i++) panels[i].Draw();
    }

    public override void Update()
    {
        UpdatePanels();
    }

    public override int Draw()
    {
        UnityEngine.GUI.BeginGroup(rect);
		
        DrawArmInformation();
		
        DrawPanels();
        
        UnityEngine.GUI.EndGroup();
		
        return 0;
    }
	
    void  DrawArmInformation()
    {
        item.Draw();
    }

    public virtual void SetUIData(object data)
    {
        // The same object goes to the item widget unchanged, and its arm field drives the slots.
        KnightInfoEquipItem.UIData uiData = data as KnightInfoEquipItem.UIData;
        if (null == data) return;
        item.SetUIData(data);
        SetPanels(uiData.arm);
    }
	
    public override void OnPopOver()
    {
        item.OnPopOver();

        if(panels != null)
        {
            for(int i = 0; i < panels.Length; i++) panels[i].OnPopOver();
        }
        
        TryDestroy(this);
    }
	
    public virtual void OnPush(object param)
    {
        // The panel is filled from the globally selected Arm rather than from push data.
        Arm arm =	GearData.Instance().CurrentArm;
        SetPanels(arm);
    }

    public virtual void SetPanels(Arm arm)
    {
        // A null Arm leaves every slot as it was.
        if (arm != null)
        {
            // Min keeps both lists in range, e.g. 3 skills and 5 panels fill panels 0..2 only.
            // Panels past that are cleared.
            int num = UnityEngine.Mathf.Min(arm.Skills.Count, panels.Length);
            for (int i = 0; i < num; i++)
            {
                panels[i].Skill = arm.Skills[i];
                // A slot is enabled only if IsReadyForMount approves that skill on this Arm, and
                // SkillActive starts false every time the slots are filled.
                panels[i].Active = GearManager.Instance().IsReadyForMount(arm, arm.Skills[i]);
                panels[i].SkillActive = false;
            }
            for (int i = num; i < panels.Length; i++)
            {
                panels[i].Skill = null;
                panels[i].Active = false;
                panels[i].SkillActive = false;
            }
        }
    }
}
