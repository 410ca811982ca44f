/*
 * Describes a link from one data file to another, carried as an OData navigation property.
 * IsCollection defaults to true, and TargetFileEntry can be set only within this assembly.
 */
using Microsoft.OData.Edm;

namespace WebServices.Models.OData {
  public class RelationDef {
    public bool IsCollection { get; set; } = true;

    public int Index { get; set; }
    public string RelationName { get; set; }
    public string PublicName { get; set; }
    public string DADNameOfRelation { get; set; }
    public bool IsKey { get; set; }
    public string ComplexField { get; set; }

    public EdmNavigationProperty EdmNavigationProperty { get; set; }
    public FileEntry TargetFileEntry { get; internal set; }
    public override string ToString() {
      return RelationName;
    }

    internal RelationOverride Override { get; set; }
  }
}
