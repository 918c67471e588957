/*
 * Turns one chat entry (a HashObject with author, content and time) into a list row. SetRowData
 * fills the three labels, places the message under the name with a height measured from its
 * wrapped text, sizes the row to fit, and colors it by whether the author matches
 * MaintenanceChat's current author. Draw then renders the labels inside the row's rect.
 */
using UnityEngine;

[System.Serializable]
public class MaintainanceChatItem : ListItem {
	public Label userName;
	public Label message;
	public Label time;
	public GUIStyle mystyle;
	#region Color Setting
	Color colorSelfName = new Color(0, 86 / 255f, 33 / 255f, 1);
	Color colorSelfMessage = new Color(73 / 255f, 106 / 255f, 1 / 255f, 1);
	
	Color colorOtherName = new Color(130 / 255f, 67 / 255f, 0, 1);
	Color colorOtherMessage = new Color(145 / 255f, 99 / 255f, 21 / 255f, 1);	
	#endregion
	
	public override int Draw(){
		GUI.BeginGroup(rect);
		userName.Draw();
		time.Draw();
		message.Draw();
		GUI.EndGroup();
		return 0;
	}
	
	public override void SetRowData( object _data ){
		var d = _data as HashObject;
		if( d == null ) return;		
		userName.txt = _Global.GetString(d["author"]);
		message.txt = _Global.GetString(d["content"]);
		time.txt = _Global.HourTimeWithoutSecond(_Global.INT64(d["time"]));
		
		// The message starts 5 units below the name, and its height is the wrapped text height
		// plus 10. For example, a 40-high text gives 50. The row height ends at the message's
		// bottom, so each row is as tall as its content.
		message.rect.y = userName.rect.y + userName.rect.height + 5;
		var heighttxt = message.mystyle.CalcHeight(new GUIContent(message.txt), message.rect.width);
		message.rect.height = heighttxt  + 10 ;
		
		rect.height = message.rect.y + message.rect.height;
		
		if(_Global.GetString(d["author"]) != MaintenanceChat.getInstance().getAuthor())
			changeTextColor(colorOtherName,colorOtherMessage);
		else
			changeTextColor(colorSelfName,colorSelfMessage);		
	}
	
	
	/// <summary>
	/// The time label shares the name color, so a row uses exactly two colors.
	/// </summary>
	protected virtual void changeTextColor(Color colorName, Color colorMessage){
		userName.mystyle.normal.textColor = colorName;
		message.mystyle.normal.textColor = colorMessage;
		time.mystyle.normal.textColor = colorName;
	}
	
}
