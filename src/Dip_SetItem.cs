/*
 * A selectable row in the diplomacy-setting list that shows one alliance's owner, name, ranking
 * and might. Its checkbox reads from and writes to the row's DipAllianceVO, so the selection lives
 * in the data and not in the reused row widget.
 */
using System;
using UnityEngine;

[System.Serializable]
public class Dip_SetItem : ListItem {
    public Label l_bg;
    public ToggleButton check_box;
    public Label l_owner;
    public Label l_name;
    public Label l_top;
    public Label l_might;
    protected DipAllianceVO davo;
    public override int Draw()
    {
        GUI.BeginGroup(this.rect);
        l_bg.Draw();
        if (davo!=null)
        {
                // Copying the VO's flag into the checkbox before drawing, then the clicked state
                // back after, keeps the selection with the alliance when rows are reused for other
                // data.
                check_box.selected=davo.selected;
        }
        check_box.Draw();
        if (davo!=null)
        {
                davo.selected = check_box.selected;
        }


        l_owner.Draw();
        l_name.Draw();
        l_top.Draw();
        l_might.Draw();


		GUI.EndGroup();
		return 0;
	}
    public override void SetRowData(System.Object data)
    {
        davo = data as DipAllianceVO;
        // The host name is shown when present, otherwise the founder's name. A null data object
        // makes this line throw.
        if (!String.IsNullOrEmpty(davo.host) && davo.host.Length>0)
        {
            l_owner.txt = davo.host;
        }else{
            l_owner.txt = davo.founderName;
        }
        l_name.txt = davo.name;
        l_top.txt = ""+davo.ranking;
        l_might.txt = ""+davo.might;
    }
}
