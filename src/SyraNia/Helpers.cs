using System;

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
    /// The flag is passed by value, so a true argument spins forever and a false one returns at
    /// once; changes to busy are never seen.
    /// </summary>
    public static void busyWait(bool isbusy)
    {
      try
      {
        do
        {
        }
        while (isbusy.Equals(true));
      }
      catch (Exception)
      {
      }
    }
  }
}
