/*
 * Draws a forging disc for one arm: disc images, connector and block images, a ring progress
 * texture, skill buttons, star level and experience text, with the arm's gear item centered on
 * top. Setting TheArm recreates the centered item, fills the skill buttons and experience
 * thresholds from GearManager, counts the usable skill slots, then updates skill activity, the
 * label and the ring. OnExperenceChanged applies a new experience value, which is capped at the
 * threshold of the last usable slot. The ring fraction is interpolated between the fixed stops in
 * levels. Init must run before TheArm, because it creates the ring painter and the stops.
 */
using System;
using System.Collections.Generic;
using KBN;
using UnityEngine;

[Serializable]
public class ArmPanel : UIObject {
    #region Widgets
    public GearScrollViewItem centerArm;
    public Label centerBack;
    public Label centerFore;

    public ArmSkillButton[] skills;

    /// <summary>
    /// Entry i is the experience that reaches star level i; it holds one more entry than the arm
    /// has skills.
    /// </summary>
    public int[] LevelExperence;
    bool canShowArm;

    /// <summary>
    /// Ring painter whose Percent is set by UpdateRing.
    /// </summary>
    RingPercentPainter m_ringPercent;
    public Rect m_ringRect;
    /// <summary>
    /// Ring fraction at each level boundary, filled by InitLevels.
    /// </summary>
    double[] levels;
    public ArmSkillTip tip;
    public GearArmTip armtip;

    public Label[] blocks;
    public Label[] connectors;

    public Label experenceLabel;
    private Arm arm;
    public StarLevel star;

    /// <summary>
    /// Number of slots before the first slot with no skill, or Constant.Gear.ArmSkillNumber when
    /// every slot has one.
    /// </summary>
    int maxSkillNumber = 4;
    #endregion

    public override void Init ()
    {
        InitMain ();
        InitSkill ();
        InitRing ();
        InitLevels ();
        tip.Init();
        InitBlocks();
        InitConnectors();
        maxSkillNumber = Constant.Gear.ArmSkillNumber;
    }
    void InitExperence()
    {
        experenceLabel.Init();
    }
    
    void InitStar()
    {
        star.Init();
    }
    void InitRing()
    {
        m_ringPercent = new RingPercentPainter ();
        m_ringPercent.Percent = 0;
        m_ringPercent.Tex = TextureMgr.instance().LoadTexture("progress_rate_red", TextureType.GEAR);
    }

    void InitMain ()
    {
        centerBack.Init ();
        centerFore.Init ();
        // SetImage returns the label to keep, so the field is reassigned.
        centerBack = GearManager.Instance().SetImage(centerBack, "Forging_disc_bg");
        centerFore = GearManager.Instance().SetImage (centerFore, "Forging_disc");
        canShowArm = true;
    }
    void InitBlocks ()
    {
        if(null == blocks)return;
        for(int i = 0; i < blocks.Length; ++i)
        {
            blocks[i].Init ();
            // The image name gets the index as a suffix, for example "Forging_disc_stuck2" for
            // index 2.
            blocks[i] = GearManager.Instance().SetImage(blocks[i], "Forging_disc_stuck" + i);
        }
    }
    void InitConnectors ()
    {
        if (null == connectors)return;
        for (int i = 0; i < connectors.Length; ++i) {
            connectors [i].Init ();
            connectors[i] = GearManager.Instance().SetImage(connectors[i], "Forging_out_" + i);
        }
    }
    void DrawBlocks()
    {
        if(null == blocks)return;
        for(int i = 0; i < blocks.Length; ++i)
        {
            blocks[i].Draw();
        }
    }
    void DrawConnectors ()
    {
        if (null == connectors)return;
        for (int i = 0; i < connectors.Length; ++i) {
            connectors [i].Draw ();
        }
    }
    void InitSkill ()
    {
        foreach (ArmSkillButton ui in skills) {
            ui.Init ();
            ui.IsShowSkill = true;
            // Registered with GestureManager so each skill button receives touches.
            GestureManager.Instance ().RegistTouchable (ui);
        }
    }
    public virtual object CanShowArm {
        set {
            // Only a boxed bool is accepted; any other value makes the cast throw.
            canShowArm = (bool)value;
        }
    }
    


    void InitLevels ()
    {
        // A level boundary n maps to the ring fraction levels[n]; for example, level 2 starts at
        // 0.297 of the ring.
        levels = new double[5];
        levels [0] = 0;
        levels [1] = 0.165f;
        levels [2] = 0.297f;
        levels [3] = 0.492f;
        levels [4] = 0.765f;
    }
    public override void Update ()
    {
      star.Update();  
    }

    public override int Draw ()
    {
        // Children inside the group are placed relative to the panel's rect; centerArm is drawn
        // outside the group, so CalculateCenterArm adds the panel's origin itself.
        GUI.BeginGroup (rect);
        centerBack.Draw ();
        centerFore.Draw ();
        DrawConnectors ();
        m_ringPercent.DrawTexture (m_ringRect);
        DrawProgress ();
        DrawBlocks();
        this.experenceLabel.Draw();
        star.Draw();

        GUI.EndGroup ();
        //draw center arm...
        if (canShowArm && centerArm != null)
            centerArm.Draw ();

        tip.Draw ();
        return 0;
    }

    /// <summary>
    /// The first slot with NullSkillID sets maxSkillNumber to its index and shows the block before
    /// it. Skills A, B, null, null give 2 and show blocks[1]. With no empty slot, the block at
    /// ArmSkillNumber - 1 is shown.
    /// </summary>
    void CalculateMaxSkillNumber(Arm arm)
    {
        if(arm == null)return;
        bool hasFind = false;
        for(int index = 0; index < skills.Length; ++index)
        {
            blocks[index].SetVisible(false);
            if(skills[index].Skill.ID == Constant.Gear.NullSkillID && !hasFind){
                hasFind = true;
                if(index >= 1)
                    blocks[index - 1].SetVisible(true);
                maxSkillNumber = index;
            }
        }
        if(!hasFind)
        {
            maxSkillNumber = Constant.Gear.ArmSkillNumber;
            if(maxSkillNumber - 1 < blocks.Length)
                blocks[maxSkillNumber - 1].SetVisible(true);
        }
    }
    /// <summary>
    /// A skill at index i becomes active once experience reaches LevelExperence[i + 1]. With
    /// thresholds 0, 100, 300, 600 and experience 300, skills 0 and 1 are active and skill 2 is
    /// not.
    /// </summary>
    void ProgressOnArmChanged (int experence)
    {
        for (int index = 0; index < skills.Length; index++) {
            if (skills [index] == null) {
                continue;
            }
            if (skills [index].Skill == null) {
                continue;
            }
            if (skills [index].Skill.ID == Constant.Gear.NullSkillID) {
                skills [index].IsDefault = true;
                skills [index].IsShowSkill = false;
                connectors[index].SetVisible(false);
            } else {
                skills [index].IsDefault = false;
                skills [index].IsShowSkill = true;
                connectors[index].SetVisible(true);
                if (LevelExperence.Length > index + 1) {
                    if (experence >= LevelExperence [index + 1]) {
                        skills [index].Active = true;
                    } else {
                        skills [index].Active = false;
                    }
                } else {
                    skills [index].Active = false;
                }
            }
        }

    }
    void DrawProgress ()
    {
        foreach (ArmSkillButton ui in skills) {
            ui.Draw ();
        }
    }

    public override void OnPopOver ()
    {
    }

    public virtual void OnCurrentArmChanged (Arm o, Arm n)
    {
        if (n == null)
            return;
        // Thresholds and maxSkillNumber are set first, because the activity and experience steps
        // read them.
        CalculateCenterArm (n);
        CalculateLevelExperence (n);

        CalculateMaxSkillNumber(n);

        ProgressOnArmChanged (n.Experence);
        SetExperence (n.Experence);
    }
    void CalculateCenterArm (Arm arm)
    {
        if (arm == null)
            return;
        // The old centered item is popped over before it is replaced.
        if (centerArm != null)
            centerArm.OnPopOver ();
        centerArm = GearItems.Instance ().CreateKnightArmItem (arm);
        // Sized to three quarters of centerFore and centered on it: a 200×200 disc at (40,40)
        // gives 150×150 at (65,65). The panel's origin is then added.
        centerArm.rect = new Rect (centerFore.rect);
        centerArm.rect.width = centerFore.rect.width / 4 * 3;
        centerArm.rect.height = centerFore.rect.height / 4 * 3;
        centerArm.rect.x = centerFore.rect.x + centerFore.rect.width / 2 - centerArm.rect.width / 2;
        centerArm.rect.y = centerFore.rect.y + centerFore.rect.height / 2 - centerArm.rect.height / 2;
        centerArm.rect.x = centerArm.rect.x + rect.x;
        centerArm.rect.y = centerArm.rect.y + rect.y;
        centerArm.WithinRect (centerArm.rect);
    }

    void CalculateLevelExperence (Arm arm)
    {
        if (arm == null)
            return;
        if(arm.Skills == null)
            return;
        // The extra final entry, filled after the loop, is the threshold for the top level.
        LevelExperence = new int[arm.Skills.Count + 1];
        int i = 0;
        for ( ; i < arm.Skills.Count; i++) {
            skills [i].Skill = arm.Skills [i];
            LevelExperence [i] = GearManager.Instance ().GetArmExperence (arm.GDSID, i);

        }
        LevelExperence [i] = GearManager.Instance ().GetArmExperence (arm.GDSID, i);
    }

    void SetExperenceLabel()
    {
        if(arm == null)return;
        // Caps the star level at maxSkillNumber; at the cap the max text is shown, otherwise
        // experience over the next threshold.
        int currentStarLevel = Mathf.Min(arm.StarLevel, maxSkillNumber);
        if(arm == null)return;
        star.Level = currentStarLevel;
        if(currentStarLevel >= maxSkillNumber)
            experenceLabel.txt = Datas.getArString("Gear.EquipmentMaxAttribute");
        else
            experenceLabel.txt = Datas.getArString("Gear.EquipmentEXP") + "   " + Experence + "/" + LevelExperence[currentStarLevel + 1];
    }

    public virtual void OnExperenceChanged (int e)
    {
        SetExperence (e);
        ProgressOnArmChanged (e);
    }


    /// <summary>
    /// Below the first threshold the rate is 0 and at the top level it is the last stop; otherwise
    /// it is interpolated. Thresholds 0, 100, 300 with experience 200 give level 1: 0.5 × (0.297 −
    /// 0.165) + 0.165 = 0.231.
    /// </summary>
    double CalculateRate (int experence)
    {
        var level = GetLevel (experence);

		double rate;
		if (level == -1) {
			rate = 0;
		}
		else if (level == LevelExperence.Length - 1)
			rate = levels[levels.Length - 1];
		else if (LevelExperence.Length <= level + 1)
			rate =  0;
		else {
			
			double temp1 = experence - LevelExperence[level];
			double temp2 = (LevelExperence[level + 1] - LevelExperence[level]);
			double temp3 = (levels[level + 1] - levels[level]);			
			rate =  temp1 / temp2 * temp3 + levels[level];			
		}
		return rate;
    }
    
    /// <summary>
    /// Returns the index of the last threshold not above the experience, or -1 below the first;
    /// thresholds 0, 100, 300 with experience 100 give 1.
    /// </summary>
    int GetLevel (int experence)
    {
        if (LevelExperence == null) {
            return -1;
        }
        int index;
        for (index = 0; index < LevelExperence.Length; index++) {
            if (experence < LevelExperence [index]) {
                return index - 1;
            }
        }
        return LevelExperence.Length - 1;
    }

    public virtual object TheArm
    {
        set
        {
            if (value == null)
                return;
            // The previous arm is passed as the old value before the field changes.
            OnCurrentArmChanged (arm, value as Arm);
            this.arm = value as Arm;
            // Repeated here because the call above ran while arm still held the previous arm, or
            // null on the first set.
            SetExperenceLabel();
            UpdateRing();
        }
    }

    public virtual int Experence
    {
        get { 
            return experence; }
    }

    private void SetExperence(int value)
    {
        experence = value;
        // Clamps experience to the threshold of the last usable slot: maxSkillNumber 2 with
        // thresholds 0, 100, 300, 600 turns 450 into 300.
        if(maxSkillNumber < LevelExperence.Length && experence > LevelExperence[maxSkillNumber])
            experence = LevelExperence[maxSkillNumber];
        SetExperenceLabel();
        UpdateRing();
    }
    void UpdateRing()
    {
        m_ringPercent.Percent= (float)CalculateRate(Experence);
    }
    int experence;
    int maxExperence;

    /// <summary>
    /// True while experience is below the capped threshold.
    /// </summary>
    public virtual bool CanEat()
    {
        return experence < LevelExperence[maxSkillNumber];
    }

    /// <summary>
    /// Returns skill indexes whose thresholds lie in the range (from, to], skipping empty slots.
    /// Thresholds 0, 100, 300, 600 with from 50 and to 350 give indexes 0 and 1.
    /// </summary>
    public virtual List<int> GetLevelUpIndex(int from, int to)
    {
        var indexs = new List<int>();
        if (LevelExperence == null)
            return indexs;
        if (arm == null)
            return indexs;
        if(arm.Skills == null)
            return indexs;
        for (int index = 1; index < LevelExperence.Length; index++)
        {
            if (LevelExperence[index] > from && LevelExperence[index] <= to && index > 0 && arm.Skills[index - 1].ID != Constant.Gear.NullSkillID)
            {
                indexs.Add(index - 1);
            }
        }
        return indexs;
    }
}
