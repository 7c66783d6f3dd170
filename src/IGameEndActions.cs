//ゲーム終了時の挙動のインターフェース
public interface IGameEndActions
{
    void GameEndAction();
}
