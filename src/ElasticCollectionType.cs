/*
 * Lists three value shapes; None is 0, so an unassigned field of this type reads as None.
 */
namespace WebServices {
  public enum ElasticCollectionType {
    None,
    Collection,
    MultilineString
  }
}
