/*
 * Data for one prop; a propNum above zero makes PropItem show it as owned.
 */
using System;

[System.Serializable]
public class PropVO  {
	public int id ;
	public string name ;
	public string description ;
	public int price ;
	public int category ;
	public int propNum ;
	public long expire ;
}
