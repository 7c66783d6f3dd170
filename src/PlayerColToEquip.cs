/*
 * Counts a mistake on the assigned player each time this trigger enters a collider tagged
 * CrewandEquip. A 2-second cooldown, counted down in Update, stops one contact from being counted
 * repeatedly. The count is made by calling IMistake.Mistake on the Player object when it has that
 * component.
 */
using UnityEngine;

//設備にコリジョンしたら、ミスイベントを発火させるスクリプト
public class PlayerColToEquip : MonoBehaviour
{
    [SerializeField]
    private GameObject Player;

    //オブジェクトと連続で当たらないようするクールタイム
    private float MissCoolTime = 0;
    //物体判定の処理に入った回数を調べるのに使う
    private int DEBUG_COLLIDERHITCOUNT = 0;

    void Start()
    {
        DEBUG_COLLIDERHITCOUNT = 0;
    }

    void Update()
    {
        if(MissCoolTime > 0)
        {
            MissCoolTime -= Time.deltaTime;
        }
    }

    private void OnTriggerEnter(Collider collision)
    {
        if(MissCoolTime <= 0)
        {
            if(collision.gameObject.tag == "CrewandEquip")
            {
                DEBUG_COLLIDERHITCOUNT++;
                Debug.Log("障害物へのコリジョンヒット回数：" + DEBUG_COLLIDERHITCOUNT);


                // Entries within the next 2 s are ignored, even with other tagged objects.
                MissCoolTime = 2f;

                IMistake MistakeAction = Player.GetComponent<IMistake>();
                if(MistakeAction != null)
                {
                    MistakeAction.Mistake();
                }
            }
        }
    }
}
