/*
 * RestClient throws this before sending when the connectivity service reports no connection.
 */
using System;

namespace CYVETO.Api.ApiClient
{
  public class NoConnectivityException : Exception
  {
    public NoConnectivityException() { }
  }
}
