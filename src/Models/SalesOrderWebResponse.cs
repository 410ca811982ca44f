/*
 * Lists three response levels; None is 0, the default.
 */
namespace WebServices.Models{
  using Pilot.Shared.Models;
  enum SalesOrderWebResponse{
    None,
    New,
    Full
  }
}
