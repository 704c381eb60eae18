using System;
using System.Linq;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// Static helpers for RSA signature checks on config bundles.
/// </summary>
public class GSLCryptography : MonoBehaviour
{
    //Input is the string of bytes i.e.  "0F3AF1375BEFA0137AB"
    public static Byte[] HexStringToByteArray(String hex)
    {
        // Two hex digits make one byte: "0F3A" gives {0x0F, 0x3A}. The input needs an even length,
        // because with an odd length the last Substring throws.
        return Enumerable.Range(0, hex.Length)
                         .Where(x => x % 2 == 0)
                         .Select(x => Convert.ToByte(hex.Substring(x, 2), 16))
                         .ToArray();
    }

    // For testing!  Pass in a hex encoded string for the signed payload!
    public static Boolean Verify(string text, string signature)
	{
		return Verify(Encoding.UTF8.GetBytes(text), HexStringToByteArray(signature), Application.streamingAssetsPath + "/GSLConfig/public.xml");
	}

    // Used to verify all AssetBundles.
    public static Boolean Verify(Byte[] text, Byte[] signature, String certPath)
    {
        using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
        {
            // The key is read from XML on every call. A missing file or malformed XML throws to
            // the caller, and IsConfigValid relies on that to reach its catch.
            rsa.FromXmlString(File.ReadAllText(certPath));
            // Hashes text with SHA-256 and checks a PKCS#1 v1.5 signature over it. A mismatch
            // returns false.
            return rsa.VerifyData(text, "SHA256", signature);
        }
	} // Verify(byte[] text, byte[] signature, String certPath)

    // For testing only
    public static void TestVerifySignature()
    {
        try
        {
			string sigfile = Application.streamingAssetsPath + "/GSLConfig/some-file.sha256";
			string part1file = Application.streamingAssetsPath + "/GSLConfig/some-file";
			string pubKeyFile = Application.streamingAssetsPath + "/GSLConfig/public.xml";
			
            Byte[] contents = File.ReadAllBytes(part1file);
            Byte[] sig = File.ReadAllBytes(sigfile);
			
            if (Verify(contents, sig, pubKeyFile) == true)
            {
                Debug.Log("~!~Signature verified");
            }
            else
            {
                Debug.Log("~!~ERROR: Signature not valid!");
            }
        }
        catch (Exception e)
        {
            Debug.Log("~!~EXCEPTION: " + e.Message);
        }
    } // TestVerifySignature()
} // public class GSLCryptography
