/*
 * Player value object filled from seed data: mergeDataFrom lets BaseVO take the source first, then
 * reads name, sex, prefix and title through its getters; level just returns title.
 */
using System;
using Boo.Lang.Runtime;

[Serializable]
public class PlayerVO : BaseVO
{
	public string name = null;

	public int sex = 0;

	public string prefix = null;

	public string avatarurl = null;

	public int avatarId = 0;

	public int gems = 0;

	public long might = 0L;

	public int title = 0;

	public virtual int level
	{
		get
		{
			return title;
		}
	}

	public PlayerVO()
	{
	}

	public override void mergeDataFrom(object src)
	{
		base.mergeDataFrom(src);
		name = getString("name");
		sex = getInt("sex");
		prefix = getString("prefix");
		title = getInt("title");
	}
}
