/*
 * A read-only row in the diplomacy list that shows an alliance's name on a button, its owner, its
 * member count and its status text, all taken from a DipAllianceVO.
 */
using System;
using UnityEngine;

[System.Serializable]
public class Dip_ViewItem : ListItem {
    public Label line_bg;
    public Button btn_name;
    public Label l_owner;
    public Label l_nums;
    public Label l_status;

    protected DipAllianceVO davo;

	public override int Draw()
	{
		GUI.BeginGroup(this.rect);

        line_bg.Draw();
        btn_name.Draw();
        l_owner.Draw();
        l_nums.Draw();
        l_status.Draw();

		GUI.EndGroup();
		return 0;
	}
    public override void SetRowData(System.Object data)
    {
        davo = data as DipAllianceVO;
        btn_name.txt = davo.name;
        // The same owner rule as the selectable row: host if not empty, otherwise the founder's
        // name.
        if (!String.IsNullOrEmpty(davo.host) && davo.host.Length>0)
        {
            l_owner.txt = davo.host;
        }else{
            l_owner.txt = davo.founderName;
        }
        l_nums.txt = "" + davo.membersCount;
        l_status.txt = davo.statusStr;

    }

}
