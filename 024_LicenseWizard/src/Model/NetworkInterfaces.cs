using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Management;
namespace LicenseWizard.Model
{
   /// <summary>
   /// Determines the MAC Address 
   /// </summary>
   public class NetworkInterfaces
   {
      /// <summary>
      /// Filled on first access and reused for the rest of the process, so adapters added or
      /// removed later are not seen.
      /// </summary>
      private static List<NetworkInterface> _networks;
      private static IEnumerable<NetworkInterface> Interfaces
      {
         get
         {
            return _networks ?? (_networks = new List<NetworkInterface>(NetworkInterface.GetAllNetworkInterfaces()));
         }
      }

      /// <summary>
      /// Gets the mac.
      /// </summary>
      /// <returns></returns>
      public static IEnumerable<string> GetMACs()
      {
         // Returns dash-separated MACs of connected PCI adapters found through WMI. Any WMI
         // exception falls back to GetMACs2. An empty WMI result does not fall back.
         try
         {
            var searcher = new ManagementObjectSearcher("Select * FROM Win32_NetworkAdapter WHERE MACAddress IS NOT NULL AND PNPDeviceID IS NOT NULL AND PNPDeviceID LIKE '%PCI%' AND NetConnectionID IS NOT NULL");
            var adapters = searcher.Get().Cast<ManagementObject>().ToList();
            // ToList runs the query inside the try block. The Select runs lazily when the caller
            // enumerates, e.g. "00:1A:2B:3C:4D:5E" becomes "00-1A-2B-3C-4D-5E".
            return adapters.Select(m => m["MACAddress"].ToString().Replace(":", "-"));
         }
         catch (Exception)
         {
            // LAPTOP with no ethernet port
            return GetMACs2();
         }
      }

      /// <summary>
      /// Gets the MACS2.
      /// </summary>
      /// <returns></returns>
      public static IEnumerable<string> GetMACs2()
      {
         // Wireless interfaces come first, then Ethernet. An address seen twice is kept once.
         IList<string> macs = new List<string>();
         foreach (var nic in EligibleInterfaces)
         {
            var anw = FormatMACAddress(nic.GetPhysicalAddress());
            if (!macs.Contains(anw))
            {
               macs.Add(anw);
            }
         }
         return macs;
      }


      /// <summary>
      /// Gets the eligible interfaces.
      /// </summary>
      /// <value>
      /// The eligible interfaces.
      /// </value>
      private static IEnumerable<NetworkInterface> EligibleInterfaces
      {
         get
         {
            // Union drops an interface that is in both sets. This works because both sets come
            // from the same cached instances.
            return Interfaces.Where(IsWireless).Union(Interfaces.Where(IsEthernet)).ToList();
         }
      }

      /// <summary>
      /// Determines whether [is ethernet] [the specified nic].
      /// </summary>
      /// <param name="nic">The nic.</param>
      /// <returns>
      ///   <c>true</c> if [is ethernet] [the specified nic]; otherwise, <c>false</c>.
      /// </returns>
      private static bool IsEthernet(NetworkInterface nic)
      {
         // Adapters with no hardware address are skipped. Only Up, Testing and LowerLayerDown
         // adapters pass the status check.
         if (nic.GetPhysicalAddress().ToString().Length <= 0) return false;
         switch (nic.OperationalStatus)
         {
            case OperationalStatus.Down:
            case OperationalStatus.Unknown:
            case OperationalStatus.Dormant:
            case OperationalStatus.NotPresent:
               return false;
         }
         switch (nic.NetworkInterfaceType)
         {
            case NetworkInterfaceType.Ethernet:
            case NetworkInterfaceType.Ethernet3Megabit:
            case NetworkInterfaceType.FastEthernetT:
            case NetworkInterfaceType.FastEthernetFx:
            case NetworkInterfaceType.GigabitEthernet:
               return true;
            default:
               return false;
         }
      }

      /// <summary>
      /// Determines whether [is wireless] [the specified NIC].  This means
      /// wireless and at least have an address (so will be able to acquire
      /// an IP address).
      /// </summary>
      /// <param name="nic">The NIC.</param>
      /// <returns>
      ///   <c>true</c> if [is wireless] [the specified NIC]; otherwise, <c>false</c>.
      /// </returns>
      private static bool IsWireless(NetworkInterface nic)
      {
         if (nic.GetPhysicalAddress().ToString().Length <= 0) return false;
         // Unlike Ethernet, a wireless adapter that is down or dormant still counts. Only
         // NotPresent is rejected.
         switch (nic.OperationalStatus)
         {
            case OperationalStatus.NotPresent:
               return false;
         }

         switch (nic.NetworkInterfaceType)
         {
            case NetworkInterfaceType.Wireless80211:
               return true;
            default:
               return false;
         }
      }
      /// <summary>
      /// Formats the MAC address.
      /// </summary>
      /// <param name="address">The address.</param>
      /// <returns></returns>
      private static string FormatMACAddress(PhysicalAddress address)
      {
         return FormatMACAddress(address.ToString());
      }

      /// <summary>
      /// Formats the MAC address.
      /// </summary>
      /// <param name="address">The address.</param>
      /// <returns></returns>
      private static string FormatMACAddress(string address)
      {
         // Inserts a dash every two characters, e.g. "001A2B3C4D5E" becomes "00-1A-2B-3C-4D-5E",
         // 17 characters. The capacity is only a hint, so longer addresses still format.
         const int formattedAddressLength = 17;
         var anw = new System.Text.StringBuilder(formattedAddressLength);
         for (var i = 0; i < address.Length; i++)
         {
            if (i > 0 && i % 2 == 0) anw.Append("-");
            anw.Append(address[i]);
         }
         return anw.ToString();
      }
   }
}
