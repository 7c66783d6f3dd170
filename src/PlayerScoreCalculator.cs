/*
 * Keeps a score recomputed from scratch on each ScoreCalculation call as the first argument minus
 * the second, floored at 0; for example, 6 and 9 give 0, and 10 and 3 give 7.
 */
using UnityEngine;

public class PlayerScoreCalculator : MonoBehaviour
{
    public int Score { get; private set; }

    //初期化処理
    void Start()
    {
        Score = 0;
    }

    void Update()
    {
        
    }

    //スコア計算関数
    public void ScoreCalculation(int add_point, int deduc_point)
    {
        Score = add_point - deduc_point;

        if(Score < 0 )
        {
            Score = 0;
        }
    }
}
