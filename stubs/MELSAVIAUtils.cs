/*
 * Stand-in for the MELSAVIAUtils vendor utility, not the utility itself: ODIN, the device id, is
 * the lowercase hex SHA-1 of the MAC address bytes of this machine's first network adapter that
 * has one, or empty when none has.
 */
using System;
using System.Net.NetworkInformation;
using System.Security.Cryptography;

public static class MELSAVIAUtils
{
    public static string ODIN
    {
        get
        {
            foreach (NetworkInterface adapter in NetworkInterface.GetAllNetworkInterfaces())
            {
                byte[] mac = adapter.GetPhysicalAddress().GetAddressBytes();
                if (mac.Length > 0)
                {
                    return Convert.ToHexString(SHA1.HashData(mac)).ToLowerInvariant();
                }
            }
            return string.Empty;
        }
    }
}
