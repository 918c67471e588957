/*
 * Shows a detail view for one piece of gear (an Arm): its icon, name, life, attack and troop-limit
 * values, plus as many of its skills as there are skill slots. Setting Data is the entry point. A
 * null or non-Arm value goes to NullEquipItemData, which blanks and hides the fields; an Arm goes
 * to SetEquipItemData, which fills and shows them. Draw only renders whatever state those methods
 * left behind. Init stretches a background button over the whole panel, and clicking it hides the
 * panel.
 */
using System;

[Serializable]
public class KnightItemFullInfo : UIObject
{
    public Button backgroundBtn;

    public Label backgroundLabel;

    public KnightItemIcon itemIcon;

    public Label itemName;

    public Label itemPropLife;

    public Label itemPropAttack;

    public Label itemPropTroopsLimit;

    public ItemSkillProperty[] skillProps;

    /// <summary>
    /// Ensures itemIcon.Init runs only once, on the first non-null Data. InitVariables clears it,
    /// so running Init again lets the icon be initialized again.
    /// </summary>
    bool hasItemIconInited;
    
    public override void Init()
    {
        base.Init();
        
        InitBackground();
        
        RegisterGUIEvents();
        
        InitVariables();
    }

    void  InitBackground()
    {
        // Only the size is copied. Draw opens a GUI group at rect, so child coordinates are
        // relative and the background covers the whole panel.
        backgroundBtn.rect.width = rect.width;
        backgroundBtn.rect.height = rect.height;
        backgroundLabel.rect.width = rect.width;
        backgroundLabel.rect.height = rect.height;
    }

    void  InitVariables()
    {
        hasItemIconInited = false;
    }

    void  RegisterGUIEvents()
    {
        backgroundBtn.OnClick = new System.Action(OnClickBackgroundBtn);
    }
    
    public override int Draw()
    {
        if(!visible) return 0;
        
        UnityEngine.GUI.BeginGroup(rect);
        
        // Immediate-mode GUI paints in call order, so the background is drawn first and every
        // later widget appears over it.
        backgroundBtn.Draw();
        
        backgroundLabel.Draw();
        
        itemIcon.Draw();
        
        itemName.Draw();
        
        itemPropLife.Draw();
        
        itemPropAttack.Draw();
        
        itemPropTroopsLimit.Draw();
        
        if(null != skillProps) {
            for (int i=0;i<skillProps.Length;i++) {
                ItemSkillProperty prop=skillProps[i];
                prop.Draw();
            }
        }
        
        UnityEngine.GUI.EndGroup();
        
        return 0;
    }
    
    public override void OnClear()
    {
        base.OnClear();
    }

    private Arm data;
    public virtual object Data
    {
        get
        {
            return data;
        }
        set
        {
            // Any value that is not an Arm, including null, is stored as null and clears the view.
            data = value as Arm;
            if (null == data) NullEquipItemData(); else { SetEquipItemData(data); }
        }
    }

    void  NullEquipItemData()
    {
        itemIcon.Data = null;
        itemName.txt = "";
        
        ShowBaseData(false);
        
        ShowSkillsData(false);
    }

    void  SetEquipItemData(Arm data)
    {
        // The icon is initialized lazily, so a panel that is only ever cleared never initializes
        // it.
        if(!hasItemIconInited) {
            itemIcon.Init();
            hasItemIconInited = true;
        }
        
        itemIcon.Data = data;
        itemName.txt = Datas.getArString("gearName.g" + data.GDSID);
        GearSysHelpUtils.SetItemProp(itemPropLife, Constant.ItemPropType.Life, data.HP);
        GearSysHelpUtils.SetItemProp(itemPropAttack, Constant.ItemPropType.Attack, data.Attack);
        GearSysHelpUtils.SetItemProp(itemPropTroopsLimit, Constant.ItemPropType.Troops, data.TroopLimit);
        
        ShowBaseData(true);
        
        ShowSkillsData(true);
        
        SetSkillData(data);
    }

    /// <summary>
    /// Clears every slot first so no skill from a previously shown Arm remains. Slots are then
    /// filled in the enumeration order of ArmSkills values. Extra skills are dropped: with 4 skills
    /// and 3 slots, only the first 3 are shown.
    /// </summary>
    void  SetSkillData(Arm data)
    {
        if(null == skillProps) return;
        int i = 0;
        for(i = 0; i < skillProps.Length; i++)
        {
            skillProps[i].Data = null;
        }
        
        if (null != data) {
            i = 0;
            foreach (var keySkill in data.ArmSkills) {
                if(i >= skillProps.Length) return;
                skillProps[i].Data = keySkill.Value;
                i++;
            }
        }
    }

    void  ShowBaseData(bool show)
    {
        itemPropLife.SetVisible(show);
        
        itemPropAttack.SetVisible(show);
        
        itemPropTroopsLimit.SetVisible(show);
    }

    void  ShowSkillsData(bool show)
    {
        if(null != skillProps) {
            for (int i=0;i<skillProps.Length;i++) {
                ItemSkillProperty prop=skillProps[i];
                prop.SetVisible(show);
            }
        }
    }

    void  OnClickBackgroundBtn()
    {
        // Only hides the panel; Data stays set, so showing it again displays the same Arm.
        visible = false;
    }

}
