using System.Collections;

//ゲーム開始待ちのインターフェース
public interface IGameStartWait
{
    IEnumerator GameStartWait(float waitseconds);
}
