/*
 * Reports processor load and free memory as display strings read from Windows performance
 * counters. Each public getter calls Init first, which creates the counters and a WMI searcher on
 * first use and keeps them in shared static fields for later calls.
 */
using System;
using System.Diagnostics;
using System.Management;

namespace Velteto.BodeAnalyzer.BodeLibrary
{
  public static class SysInfo
  {
    #region Private Fields

    static PerformanceCounter cpuCounter;
    static PerformanceCounter ramCounter;
    static ObjectQuery winQuery;
    static ManagementObjectSearcher searcher;

    #endregion

    #region Public Methods

    public static String getCurrentCpuUsage()
    {
      Init();
      // A fresh "% Processor Time" counter needs two samples, so its first NextValue call returns
      // 0.
      float cpuUsage = cpuCounter.NextValue();
      return cpuUsage + "%";
    }
    
    public static String getAvailableRAM()
    {
      Init();
      return ramCounter.NextValue() + "Mb";
    } 

    #endregion

    #region Private Methods

    static void Init()
    {
      // Each field is checked on its own, so a partly built set is completed on a later call.
      if (cpuCounter == null)
      {
        cpuCounter = new PerformanceCounter();
        cpuCounter.CategoryName = "Processor";
        cpuCounter.CounterName = "% Processor Time";
        cpuCounter.InstanceName = "_Total";
      }
      if (ramCounter == null)
      {
        ramCounter = new PerformanceCounter("Memory", "Available MBytes");
      }
      if (winQuery == null)
      {
        winQuery = new ObjectQuery("SELECT * FROM Win32_LogicalMemoryConfiguration");
        searcher = new ManagementObjectSearcher(winQuery);
      }
    } 

    #endregion
  }
}
