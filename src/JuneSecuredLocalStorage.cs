/*
 * Detects changes to stored preferences by keeping a SHA-1 hash, taken over the serialized data
 * followed by a salt string, under "hash_key". ValidateStorage recomputes the hash and compares it
 * with the saved one; on a mismatch it marks the instance dirty and asks the user to reset or
 * quit. SaveWithHash stores a fresh hash and flushes PlayerPrefs. Once dirty, both methods return
 * at once.
 */
using UnityEngine;
using System;
using System.Text;
using System.IO;
using System.Security;
using System.Security.Cryptography;


public class JuneSecuredLocalStorage : DefaultLocalStorage
{
    /// <summary>
    /// Hashed after the data, so changing this value makes every previously saved hash mismatch.
    /// </summary>
    private string _SALT = "YOUR_HASH_SALT";

    /// <summary>
    /// Excluded from serialization, so it starts false in each new instance.
    /// </summary>
    [NonSerialized]
    private bool _ISDIRTY = false;
    
    public JuneSecuredLocalStorage()
    {

    }

    public override void ValidateStorage()
    {
        if (_ISDIRTY)
            return ;
        string generatedHash = ComputeHash();
        try
        {
            // With no saved hash, or on a first run, there is nothing to compare, so the current
            // hash is stored instead.
            if (this.HasKey("hash_key") && !PlayerProfile.IsFirstTime)
            {
                string savedHash = this.GetString("hash_key");
                if (string.Compare(generatedHash, savedHash) != 0)
                {
                    _ISDIRTY = true;
                    Util.Log("[JuneSecuredLocalStorage] - PlayerPrefs hash does not match");
                    // Both buttons end in Application.Quit; only "Reset & Quit" restores defaults
                    // and calls SaveWithHash on LocalStorage.Instance first.
                    Etcetera.ShowAlert("Loading", "Your data has been corrupted!", "Reset & Quit", "OK", (button) => {
                        if( "Reset & Quit" == button){
                            GameManager.RestoreToFactoryDefaults ();
                            LocalStorage.Instance.SaveWithHash();
                        }
                        Application.Quit ();
                    });
                }
                else
                {
                    Util.Log("[JuneSecuredLocalStorage] - PlayerPrefs hash matches");
                }
            }
            else
            {
                this.SetString("hash_key", ComputeHash());
            }        
        }
        catch (IOException ex)
        {
            Util.Log("[JuneSecuredLocalStorage] - Exception - " + ex.ToString());
        }
    }

    private string ComputeHash()
    {
        string timedJSON = GetSerializeDataForHashJSON();
        byte[] timedJSONBytes = Encoding.ASCII.GetBytes(timedJSON);
        byte[] saltBytes = Encoding.ASCII.GetBytes(_SALT);
        byte[] totalBytes = AppendByteArray(timedJSONBytes, saltBytes);
        SHA1Managed shaM = new SHA1Managed();
        // SHA-1 yields 20 bytes, which Base64 encodes as a 28-character string.
        return Convert.ToBase64String(shaM.ComputeHash(totalBytes));
    }

    public override void SaveWithHash()
    {
        if (_ISDIRTY)
            return ;
        
        lock (this) {
            this.SetString("hash_key",ComputeHash());
            
        }
        PlayerPrefs.Save();
    }
    
    public override void DeleteAll ()
    {
        base.DeleteAll ();
    }
    
    // Concat two byte[]
    private byte[] AppendByteArray(byte[] byteArray1, byte[] byteArray2)
    {
        // For inputs of 3 and 2 bytes this allocates 5, with the second array copied from index 3.
        var newArray = new byte[byteArray1.Length + byteArray2.Length];
        
        for (var i = 0; i < byteArray1.Length; i++)
        {
            
            newArray[i] = byteArray1[i];
        }
        
        for (var i = 0; i < byteArray2.Length; i++)
        {
            
            newArray[byteArray1.Length + i] = byteArray2[i];
        }
        return newArray;
    }
}
