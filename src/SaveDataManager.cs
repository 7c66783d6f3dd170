/*
 * Stores ten scores plus a default flag as JSON in the persistent data folder. SaveDataLoad reads
 * the file, or, if it is missing, writes a fresh table running from 100 down to 10. SaveDataSave
 * and SaveDataReset each overwrite the whole file.
 */
using System.IO;
using System.Security.Cryptography;
using TMPro;
using UnityEngine;

[System.Serializable]
public class SaveData
{
    //セーブデータが初回作成されたものかどうか
    public bool Default;

    //スコアの格納
    public int[] Score = new int[10];
}

public class SaveDataManager : MonoBehaviour
{
    //セーブデータの格納場所
    string filePath;

    //セーブデータ
    SaveData savedata;
    //-----------------------------
    private void Awake()
    {
        // The path is only set in Awake, so other objects must call the load and save methods
        // after this component has awoken.
        filePath = Application.persistentDataPath + "/.savedata.json";
        Debug.Log("セーブデータ保存場所:" + filePath);
    }

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public SaveData SaveDataLoad()
    {
        //セーブデータを格納しているファイルを検索
        savedata = new SaveData();

        if (File.Exists(filePath))
        {
            //あったらセーブデータを読み込む
            string json = File.ReadAllText(filePath);
            savedata = JsonUtility.FromJson<SaveData>(json);

            return savedata;
        }
        else
        {
            //なかったら新規でセーブデータを作る。
            for (int i = 0; i < 10; i++)
            {
                // Default scores fall by 10 per slot: index 0 gets 100 and index 9 gets 10.
                savedata.Score[i] = 100 - i*10;
                savedata.Default = true;
            }

            File.WriteAllText(filePath, JsonUtility.ToJson(savedata));
        }

        return savedata;
    }

    //新しいセーブデータを受け取って書き込む
    //セーブデータロード時以外は、配列を宣言して値を格納したうえで使用する
    public void SaveDataSave(int[] newdata)
    {

        savedata = new SaveData();

        for (int i = 0; i < 10; i++)
        {
            // newdata must hold at least ten entries, and any beyond ten are ignored.
            savedata.Score[i] = newdata[i];
        }
        savedata.Default = false;
        File.WriteAllText(filePath, JsonUtility.ToJson(savedata));
    }

    //セーブデータを初期状態に復元
    public void SaveDataReset()
    {
        // Reset changes the held savedata in place, so SaveDataLoad or SaveDataSave must have run
        // first to create it.
        for (int i = 0; i < 10; i++)
        {
            savedata.Score[i] = 100 - i * 10;
            savedata.Default = true;
        }

        File.WriteAllText(filePath, JsonUtility.ToJson(savedata));
    }
}
