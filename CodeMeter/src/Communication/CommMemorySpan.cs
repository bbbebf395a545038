/*
 * Bundles a byte array with two integer fields, Length and Count, and has no methods or checks.
 */
using System;

namespace CodeMeter.Communication
{
  struct CommMemorySpan
  {
    internal byte[] Memory;
    internal int Length;
    internal int Count;
  }
}
