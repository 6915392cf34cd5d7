/*
 * Pairs a required item name with an optional section that ResponseItem.GetItem uses to pick a
 * name/value entry; Section can be set after construction.
 */
namespace System.Security.Cryptography.Pkcs
{
    internal class ItemCriteria {
  private readonly string _name;
  private string _section;

  public string Name{
    get {
      return _name;
    }
  }

  public string Section{
    get {
      return _section;
    }
    set {
      _section = value;
    }
  }

  public ItemCriteria (string name) {
    _name = name;
  }
}
}
