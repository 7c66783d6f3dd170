//ミス（機材やクルーへの攻撃）を数えるインターフェース
public interface IMistake
{
    void Mistake();
}
