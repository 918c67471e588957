/*
 * Holds one shared store for the gear screens, reached through Instance. It keeps menu names and
 * last tab indices as plain values, an ordered array of arms with a current index, and a lazily
 * loaded list of knight IDs with a current index. Changes to the current arm, its experience or
 * the current knight go to registered UIObject listeners. Each listener's public method is looked
 * up by name with reflection and invoked with the old and new values. Arm navigation does nothing
 * until the Arms setter has run, while the knight list loads itself from General on first use or
 * when Init or SetKnightSequence refresh it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Boo.Lang.Runtime;

#pragma warning disable 109

[System.Serializable]
public class GearData
{
    /// <summary>
    /// Created when the type initializes, and Instance returns this same object on every call.
    /// </summary>
    [NonSerialized]
    private static GearData sInstance = new GearData();

    /// <summary>
    /// Objects told of current-arm and experience changes. AddArmListener skips duplicates.
    /// </summary>
    List<UIObject> armListeners;

    public GearData()
    {
        armListeners = new List<UIObject>();
        knightListeners = new List<UIObject>();
    }

    #region Singleton

    public static GearData Instance()
    {
        return sInstance;
    }

    #endregion

    #region Member

    private string m_gearPreMenu;
    private string m_gearNextMenu;
    private string m_armPreMenu;

    /// <summary>
    /// Reloads the knight ID list from General.
    /// </summary>
    public virtual void Init()
    {
        SetKnightSequence();
    }

    #region Member

    private int m_GearLastTab;
    private int m_ArmLastTab;
    private int m_BlackSmithLastTab;

    public virtual int GearLastTab
    {
        get { return m_GearLastTab; }
        set { m_GearLastTab = value; }
    }

    public virtual int ArmLastTab
    {
        get { return m_ArmLastTab; }
        set { m_ArmLastTab = value; }
    }

    public virtual int BlackSmithLastTab
    {
        get { return m_BlackSmithLastTab; }
        set { m_BlackSmithLastTab = value; }
    }

    #endregion

    public virtual void SetGearPreMenu(string menu)
    {
        m_gearPreMenu = menu;
    }

    public virtual string GetGearPreMenu()
    {
        return m_gearPreMenu;
    }

    public virtual void SetGearNextMenu(string menu)
    {
        m_gearNextMenu = menu;
    }

    public virtual string GetGearNextMenu()
    {
        return m_gearNextMenu;
    }

    public virtual void SetArmPreMenu(string menu)
    {
        m_armPreMenu = menu;
    }

    public virtual string GetArmPreMenu()
    {
        return m_armPreMenu;
    }

    #endregion

    #region Arm Function

    Arm[] armSequence;

    /// <summary>
    /// Position of the current arm in armSequence. Setting Arms resets it to 0, and the
    /// CurrentArmIndex setter only stores values inside the array.
    /// </summary>
    int armIndex;

    //현재 아머 정보
    #region Arms

    public virtual void AddArmListener(UIObject uiobject)
    {
        if (!armListeners.Contains(uiobject))
            armListeners.Add(uiobject);
    }

    public virtual void RemoveArmListener(UIObject uiobject)
    {
        armListeners.Remove(uiobject);
    }

    public virtual void ClearArmListener()
    {
        armListeners.Clear();
    }

    /// <summary>
    /// Reads and writes the current arm's experience, giving 0 and doing nothing when there is no
    /// current arm. The setter notifies listeners before storing, so a listener that calls the
    /// getter still sees the old value.
    /// </summary>
    public virtual int Experence
    {
        set
        {
            if (RuntimeServices.EqualityOperator(CurrentArm, null))
                return;

            OnExperenceChanged(CurrentArm.Experence, value);

            CurrentArm.Experence = value;
        }

        get
        {
            if (RuntimeServices.EqualityOperator(CurrentArm, null))
                return 0;
            return CurrentArm.Experence;
        }
    }

    /// <summary>
    /// Write-only, and it takes an object. Null, values that are not Arm[] and empty arrays are
    /// ignored. Elements are copied into a new array, so reassigning entries in the caller's array
    /// later doesn't alter the sequence. The index goes back to 0 without notifying listeners.
    /// </summary>
    public virtual object Arms
    {
        set
        {
            if (RuntimeServices.EqualityOperator(value, null))
                return;
            Arm[] arms = value as Arm[];

            if (arms == null || arms.Length <= 0)
                return;

            armSequence = new Arm[arms.Length];

            for (int i = 0; i < armSequence.Length; i++)
				armSequence[i] = arms[i];
			armIndex = 0;
        }
    }

    /// <summary>
    /// Removes an arm other than the current one, then finds the current arm again so armIndex
    /// still points at it. With [A, B, C] and C current at 2, removing A gives [B, C] and armIndex
    /// 1. A null arm, an absent arm, the current arm itself or a missing sequence leave everything
    /// unchanged, and no listener is told of the removal.
    /// </summary>
    public virtual void RemoveArm(Arm arm)
    {
        if (RuntimeServices.EqualityOperator(arm, null))
            return;

        if (RuntimeServices.EqualityOperator(CurrentArm, null))
            return;

        if (RuntimeServices.EqualityOperator(CurrentArm, arm))
            return;

        if (RuntimeServices.op_Equality(armSequence, null))
            return;

        Arm oldA = CurrentArm;

        int index;
        index = Find(arm);
        if (index == -1)
            return;

        Arm[] old = armSequence;

        int count = 0;

        armSequence = new Arm[old.Length - 1];

        // Loops over the old length, copying every element except the one at index.
        for (int i = 0; i < armSequence.Length + 1; i++)
        {
            if (i == index)
            {
                continue;
            }
            else
            {
                armSequence[count++] = old[i];
            }
        }


        index = -1;
        //포커스된 hero 다시 매칭
        for (int i = 0; i < armSequence.Length; i++)
        {
            if (RuntimeServices.EqualityOperator(oldA, armSequence[i]))
            {
                index = i;
                break;
            }
        }
        if (index != -1)
            armIndex = index;
    }

    #endregion

    //아머 단계 관련
    #region Arm Sequence

    private int Find(Arm arm)
    {
        if (RuntimeServices.op_Equality(armSequence, null))
        {
            return 0;
        }

        for (int i = 0; i < armSequence.Length; i++)
        {
            if (RuntimeServices.EqualityOperator(arm, armSequence[i]))
                return i;
        }

        return -1;
    }

    /// <summary>
    /// Returns a new UnityScript Array holding the same arms in order, or null if Arms was never
    /// set.
    /// </summary>
    public virtual UnityScript.Lang.Array GetArmArray()
    {
        if (RuntimeServices.op_Equality(null, armSequence))
            return null;

        UnityScript.Lang.Array result = new UnityScript.Lang.Array(armSequence.Length);

        for (int i = 0; i < armSequence.Length; i++)
        {
            result[i] = armSequence[i];
        }

        return result;
    }

    /// <summary>
    /// The setter ignores a value outside the array and also does nothing if the stored index is
    /// already out of range. Otherwise it stores the value and calls OnArmChanged with the arms at
    /// the old and new positions, even when they are the same arm.
    /// </summary>
    public virtual int CurrentArmIndex
    {
        get { return armIndex; }
        set
        {
            if (RuntimeServices.op_Equality(armSequence, null))
                return;

            if (armIndex < 0 || armIndex >= armSequence.Length)
                return;

            if (value < 0 || value >= armSequence.Length)
                return;

            Arm oldMode = armSequence[armIndex];

            Arm newMode = armSequence[value];

            armIndex = value;

            OnArmChanged(oldMode, newMode);
        }
    }

    #endregion

    //아머 정보
    #region Current Arm

    public virtual Arm CurrentArm
    {
        get
        {
            if (RuntimeServices.op_Equality(armSequence, null))
                return null;

            return armSequence[armIndex];
        }
    }

    #endregion

    //현재 아머 새로 갱신
    #region Arm Change

    public virtual void OnArmChanged(Arm o, Arm n)
    {
        // No notification goes out when the new arm is null.
        if (RuntimeServices.EqualityOperator(n, null))
            return;

        object[] args = { o, n };
        Action(args, "OnCurrentArmChanged", armListeners);
    }

    public virtual void OnExperenceChanged(int o, int n)
    {
        object[] args = {
						o,
						n
					};
        Action(args, "OnExperenceChanged", armListeners);
    }


    #endregion

    //결과 함수
    #region Action Function

    private void Action(object[] ps, string methodName, ICollection collection)
    {
        // Searches each listener's runtime type for a public method named methodName and invokes
        // it with ps. Items that aren't UIObjects and types without such a method are skipped. A
        // null ps becomes an empty argument list.
        MethodInfo m = null;

        if (RuntimeServices.op_Equality(ps, null))
            ps = new object[] { };

        foreach (object item in collection)
        {
            UIObject listener = item as UIObject;
            if (listener == null)
                continue;

            Type type = listener.GetType();


            // GetMethod by name alone throws AmbiguousMatchException if the type has overloads of
            // this name.
            m = type.GetMethod(methodName);


            if (RuntimeServices.EqualityOperator(m, null))
            {
                continue;
            }

            m.Invoke(listener, ps);
        }
    }

    #endregion

    /// <summary>
    /// Moves forward through CurrentArmIndex, whose setter drops a step past the last arm. This
    /// returns false only when there is no sequence or the stored index is out of range.
    /// </summary>
    public virtual bool ShiftNextArm()
    {
        if (RuntimeServices.op_Equality(armSequence, null))
            return false;

        if (armIndex < 0 || armIndex >= armSequence.Length)
            return false;

        CurrentArmIndex = CurrentArmIndex + 1;

        return true;
    }

    public virtual bool ShiftPreviousArm()
    {
        if (RuntimeServices.op_Equality(armSequence, null))
            return false;

        if (armIndex < 0 || armIndex >= armSequence.Length)
            return false;

        CurrentArmIndex = CurrentArmIndex - 1;

        return true;
    }

    /// <summary>
    /// Arm after the current one, or null at the end or when there is no sequence.
    /// </summary>
    public virtual Arm NextArm
    {
        get
        {
            if (RuntimeServices.op_Equality(armSequence, null))
                return null;

            int index = armIndex + 1;

            if (index < 0 || index >= armSequence.Length)
                return null;

            return armSequence[index];
        }
    }

    /// <summary>
    /// Arm before the current one, or null at the start or when there is no sequence.
    /// </summary>
    public virtual Arm PreviousArm
    {
        get
        {
            if (RuntimeServices.op_Equality(armSequence, null))
                return null;

            int index = armIndex - 1;

            if (index < 0 || index >= armSequence.Length)
                return null;

            return armSequence[index];
        }

    }

    #endregion

    //기사 관련
    #region Sequence
	#region Member
    int[] knightSequence;

    /// <summary>
    /// Index into knightSequence, not a knight ID. It starts at 0.
    /// </summary>
    int currentKnightIndex;

    List<UIObject> knightListeners;

    #endregion

	/// <summary>
	/// Loads the IDs on first use, so knight lookups work even before Init.
	/// </summary>
	int[] GetKnightSequence()
    {
        if (RuntimeServices.op_Equality(knightSequence, null))
            SetKnightSequence();
        return (int[])knightSequence;
    }

    public virtual void SetKnightSequence()
    {
        knightSequence = General.instance().GetGeneralIDs();
    }

    #endregion

    //리스너 관련
    #region Knight Listeners

    public virtual void AddKnightListener(UIObject uiobject)
    {
        if (!knightListeners.Contains(uiobject))
            knightListeners.Add(uiobject);
    }

    public virtual void RemoveKnightListener(UIObject uiobject)
    {
        knightListeners.Remove(uiobject);
    }

    public virtual void ClearKnightListener()
    {
        knightListeners.Clear();
    }

    #endregion

    //기사 정보 관련
    #region Current Knight

    public virtual Knight CurrentKnight
    {
        get
        {
            if (currentKnightIndex < 0 || currentKnightIndex >= GetKnightSequence().Length)
                return null;

            // Maps the index to a knight ID, then asks GearManager for that knight.
            return GearManager.Instance().GearKnights.GetKnight(GetKnightSequence()[currentKnightIndex]);
        }
        // Looks up the knight's KnightID in the sequence and selects that index through
        // SetCurrentIndex, which notifies listeners. A null or unlisted knight is ignored.
        set
        {
            if (RuntimeServices.EqualityOperator(value, null))
                return;

            Knight k = value as Knight;

            if (RuntimeServices.EqualityOperator(k, null))
                return;

            int kid = k.KnightID;

            int index = _Global.IndexOf(GetKnightSequence(), kid);
            if (index < 0)
                return;
            SetCurrentIndex(index);

        }
    }

    #endregion

    //현재 기사 갱신
    #region OnKnightChanged

    public virtual void OnKnightChanged(Knight o, Knight n)
    {
        // Calls each listener's public OnCurrentKnightChanged, found by reflection, with the old
        // and new knights. Types without that method are skipped.
        MethodInfo m = null;
        object[] args = { o, n };

        foreach (object item in knightListeners)
        {

            UIObject listener = item as UIObject;

            Type type = listener.GetType();

            m = type.GetMethod("OnCurrentKnightChanged");


            if (RuntimeServices.EqualityOperator(m, null))
            {
                continue;
            }

            m.Invoke(listener, args);
        }
    }

    #endregion

    //현재 기사 아이디 설정
    #region Set Knight ID

    public virtual void SetCurrentKnightID(int id)
    {
        // An unknown ID falls back to the first knight, so some knight is selected whenever the
        // list isn't empty.
        int index = _Global.IndexOf(GetKnightSequence(), id);
        if (index == -1)
            index = 0;

        SetCurrentIndex(index);
    }

    #endregion

    //인덱스 설정
    #region Set Index

    public virtual bool SetCurrentIndex(int index)
    {
        if (RuntimeServices.op_Equality(GetKnightSequence(), null))
            return false;

        if (index < 0 || index >= GetKnightSequence().Length)
            return false;

        // The old knight is read before the index changes and the new one after, so listeners get
        // both even though only the index is stored.
        Knight oldHero = CurrentKnight;

        currentKnightIndex = index;

        Knight newHero = CurrentKnight;

        OnKnightChanged(oldHero, newHero);

        return false;
    }

    #endregion

    //다음 기사로 넘기기
    #region Next Knight

    public virtual bool ShiftNextKnight()
    {

        if (currentKnightIndex >= GetKnightSequence().Length)
            return false;

        SetCurrentIndex(currentKnightIndex + 1);

        return true;
    }

    #endregion

    //이전 기사로 넘기기
    #region Previous Knight

    public virtual bool ShiftPreviousKnight()
    {

        if (currentKnightIndex < 0)
            return false;

        // SetCurrentIndex rejects -1, so stepping back from the first knight changes nothing.
        SetCurrentIndex(currentKnightIndex - 1);

        return true;
    }

    #endregion

    //다음 기사
    #region Next Knight

    public virtual Knight NextKnight
    {
        // Knight after the current index, or null past the end of the list.
        get
        {
            int index = currentKnightIndex + 1;

            if (index < 0 || index >= GetKnightSequence().Length)
                return null;

            return GearManager.Instance().GearKnights.GetKnight(GetKnightSequence()[index]);
        }
    }

    #endregion

    //이전 기사
    #region Previous Knight

    public virtual Knight PreviousKnight
    {
        get
        {
            int index = currentKnightIndex - 1;

            if (index < 0 || index >= GetKnightSequence().Length)
                return null;

            return GearManager.Instance().GearKnights.GetKnight(GetKnightSequence()[index]);
        }

    }

    #endregion

}

#pragma warning restore 109
