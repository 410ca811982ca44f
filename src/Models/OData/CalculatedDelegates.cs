/*
 * Delegates for calculated values on a record. Unlike the field handlers, they take no index, and
 * the single-value forms take an optional subindex.
 */
using Microsoft.OData.Edm;
using Belrelor;
using System.Collections.Generic;

namespace WebServices.Models.OData {
  internal delegate IEnumerable<object> GetCalculatedCollection(ManagedMMD recordMMD);
  internal delegate object GetCalculatedValue(ManagedMMD recordMMD, int? subIndex);

  internal delegate void SetCalculatedCollection(ManagedMMD recordMMD, IEnumerable<object> value);
  internal delegate void SetCalculatedValue(ManagedMMD recordMMD, object value, int? subIndex);
}
