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
    IncorrectLogin = 7,
    AlreadyACustomer = 8
  }

  enum SalesOrderStatusCode {
    ItemsExceedLotQuantity = 7,
    SalesOrderAlreadyExists = 8
  }

  enum ImageStatusCode {
    BadRequest = 7
  }
}
