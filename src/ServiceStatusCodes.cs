/*
 * ServiceStatusCode runs from OK (0) to CouldNotGetData (6), and Count is 7. The per-area enums
 * start their codes at 7, right after the shared ones.
 */
namespace WebServices {
  public enum ServiceStatusCode {
    OK,
    GeneralError,
    RequestError,
    #region Customer
    CustomerRequired,
    #endregion

    DoesNotExist,
    NotAuthorized,
    CouldNotGetData,

    Count
  }
}

namespace WebServices.Services {
  enum CustomerStatusCode
  {
    IncorrectLogin = (int)ServiceStatusCode.Count,
    AlreadyACustomer = 8
  }

  enum SalesOrderStatusCode {
    ItemsExceedLotQuantity = (int)ServiceStatusCode.Count,
    SalesOrderAlreadyExists = 8
  }

  enum ImageStatusCode {
    BadRequest = (int)ServiceStatusCode.Count
  }
}
