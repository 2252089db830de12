/*
 * Exception type for the Scanning namespace with the four usual constructors, each forwarding to
 * Exception, including deserialization.
 */
using System;

namespace Scanning {
  class ScanExeption : Exception {
    public ScanExeption() { }
    public ScanExeption(string message) : base(message) { }
    public ScanExeption(string message, Exception inner) : base(message, inner) { }
    public ScanExeption(
      System.Runtime.Serialization.SerializationInfo info,
      System.Runtime.Serialization.StreamingContext context)
      : base(info, context) { }
  }

}
