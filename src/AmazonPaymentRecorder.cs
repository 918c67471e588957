/*
 * Keeps one file per Amazon payment transaction under the app's persistent data folder, so a
 * record stays on disk until it is deleted. getInstance lazily creates the shared recorder and its
 * directory. addRecord writes an item with BinaryFormatter under its transaction id, getRecords
 * reads back every file in that directory through readRecord, and delRecord removes one file by
 * id. Serialization and deserialization errors are reported to the server rather than rethrown.
 */
using Boo.Lang.Runtime;
using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization.Formatters;
using System.IO;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class AmazonPaymentRecorder : object
{
    [NonSerialized]
    private static AmazonPaymentRecorder recorder;

    /// <summary>
    /// Ends with a slash, so each record's file path is formed by appending the transaction id
    /// directly.
    /// </summary>
    private string path;

    public static AmazonPaymentRecorder getInstance()
    {
        if (RuntimeServices.EqualityOperator(recorder, null))
        {
            recorder = new AmazonPaymentRecorder();
            // The directory is created once, on first access, so later reads and writes can assume
            // it exists.
            recorder.path = Application.persistentDataPath + "/Amazon/payment/";
            if (!Directory.Exists(recorder.path))
            {
                Directory.CreateDirectory(recorder.path);
            }
            _Global.Log("recorder.path:" + recorder.path);
        }
        return recorder;
    }

    public virtual void addRecord(AmazonPaymentRecorderItem item)
    {
        string objectPath;
        FileStream fileStream;
        BinaryFormatter binFormat;
        objectPath = path + item.transactionId;
        // An existing file for this id is left untouched, so adding the same transaction twice
        // keeps the first record.
        if (File.Exists(objectPath))
        {
            return;
        }
        fileStream = new FileStream(objectPath, FileMode.Create);
        binFormat = new BinaryFormatter();
        try
        {
            binFormat.Serialize(fileStream, item);
        }
        catch (Exception e)
        {
            UnityNet.reportErrorToServer("CLIENT_ERROR", null, null, e.ToString(), false);
        }
        finally
        {
            fileStream.Close();
        }
    }

    /// <summary>
    /// Every file name in the folder is treated as a transaction id; the result is null, not an
    /// empty array, when the folder has no files.
    /// </summary>
    public virtual AmazonPaymentRecorderItem[] getRecords()
    {
        AmazonPaymentRecorder self = this;
        AmazonPaymentRecorderItem[] items = null;
        DirectoryInfo dir;
        FileInfo[] fs;
        int i;
        dir = new DirectoryInfo(path);
        fs = dir.GetFiles();
        if (fs.Length > 0)
        {
            items = new AmazonPaymentRecorderItem[fs.Length];
            for (i = 0; i < fs.Length; ++i)
            {
                // An entry is null when its file fails to deserialize, so callers must skip null
                // items.
                items[i] = self.readRecord(fs[i].Name);
            }
        }
        return items;
    }

    /// <summary>
    /// Returns null when deserialization fails, after reporting the exception to the server.
    /// </summary>
    private AmazonPaymentRecorderItem readRecord(string transactionId)
    {
        AmazonPaymentRecorderItem item = null;
        string objectPath;
        FileStream fileStream;
        BinaryFormatter binFormat;
        objectPath = path + transactionId;
        fileStream = new FileStream(objectPath, FileMode.Open);
        try
        {
            binFormat = new BinaryFormatter();
            item = (AmazonPaymentRecorderItem)RuntimeServices.Coerce(binFormat.Deserialize(fileStream), typeof(AmazonPaymentRecorderItem));
        }
        catch (Exception e)
        {
            UnityNet.reportErrorToServer("CLIENT_ERROR", null, null, e.ToString(), false);
        }
        finally
        {
            fileStream.Close();
        }
        return item;
    }

    public virtual void delRecord(string transactionId)
    {
        string objectPath;
        objectPath = path + transactionId;
        // Deleting an id that has no file does nothing.
        if (File.Exists(objectPath))
        {
            File.Delete(objectPath);
        }
    }
}
