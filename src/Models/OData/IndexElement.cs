/*
 * Holds one component of an index, with its raw numeric and string attributes and the OData
 * primitive kind it maps to.
 */
using Microsoft.OData.Edm;

namespace WebServices.Models.OData {
  public class IndexElement {
    public int Field { get; set; }
    public int XType { get; set; }
    public string Sig { get; set; }
    public string Flag { get; set; }

    internal EdmPrimitiveTypeKind EdmType { get; set; }
  }
}
