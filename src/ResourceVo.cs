/*
 * Data for one resource: id, name, owned amount and selected amount.
 */
using System ;

[Serializable]
public class ResourceVO : BaseVO {
    public int id ;
    public long owned ;
    public string name ;
    public long selectNum ;
}
