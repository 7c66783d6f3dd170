//戦闘員（プレイヤーとNPC）のインターフェース
public interface ISENTOUINControl
{
    int GetHP();
}
