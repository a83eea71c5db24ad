using System;
using System.Threading;

namespace SyraNia
{
  /// <summary>
  /// Shared process-wide wait helpers; both block the calling thread by spinning rather than
  /// sleeping.
  /// </summary>
  public static class Helpers
  {
    public static bool busy { get; set; }

    /// <summary>
    /// Spins on the wall clock until the given seconds pass; zero or negative returns at once.
    /// </summary>
    public static void simpleWait(double seconds)
    {
      try
      {
        var timeout = DateTime.Now.AddSeconds(seconds);
        do
        {
        }
        while (DateTime.Now < timeout);
      }
      catch (Exception)
      {
      }
    }

    /// <summary>
    /// With a true argument, spins while the shared busy flag is set, reading it afresh on every
    /// pass; a false one returns at once.
    /// </summary>
    public static void busyWait(bool isbusy)
    {
      try
      {
        do
        {
          Thread.MemoryBarrier();
        }
        while (isbusy && busy);
      }
      catch (Exception)
      {
      }
    }
  }
}
