/*
 * Declares the callback delegate shapes used for request validation, and a flag set that records
 * which request collections still need validating.
 */
using System;
using System.Collections.Specialized;
using System.Web;
using System.Web.Util;

namespace Microsoft.Web.Infrastructure.DynamicValidationHelper
{
  internal delegate void GetUnvalidatedCollectionsCallback(HttpContext context, out Func<NameValueCollection> formGetter, out Func<NameValueCollection> queryStringGetter);

  internal delegate void SimpleValidateStringCallback(string value, string collectionKey);

  internal delegate void ValidateStringCallback(string value, string collectionKey, RequestValidationSource requestCollection);

  /// <summary>
  /// Values are distinct powers of two, so several flags combine in one int; for example 1 | 2 = 3
  /// marks both query string and form as pending.
  /// </summary>
  internal enum ValidationSourceFlag
  {
    needToValidateQueryString      = 1,
    needToValidateForm             = 2,
    needToValidateCookies          = 4,
    needToValidateHeaders          = 8,
    needToValidateServerVariables  = 16,
    contentEncodingResolved        = 32,
    needToValidatePostedFiles      = 64,
    needToValidateRawUrl           = 128,
    needToValidatePath             = 256,
    needToValidatePathInfo         = 512,
    hasValidateInputBeenCalled     = 32768,
    needToValidateCookielessHeader = 65536
  }
}
