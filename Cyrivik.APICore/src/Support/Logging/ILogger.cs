/*
 * Declares debug, warning and error logging calls for internal use.
 */
using System;

namespace Cyrivik.APICore.Support.Logging
{
  internal interface ILogger
  {
    void Debug(string text);
    void Warn(string text);
    void Error(string text);
    void Error(string text, Exception ex);
  }
}
