//ダメージを受けるオブジェクトのインターフェース
public interface IDamage
{
    void Damage();
}
