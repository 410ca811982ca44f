/*
 * Contract exposing the file description for an entity type path.
 */
using WebServices.Models.OData;

namespace WebServices.Services.OData {
  interface IEntityTypePath {
    FileEntry FileEntry { get; }
  }
}
