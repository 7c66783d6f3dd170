//体力が自動回復するオブジェクトの印
public interface IAutoheal
{
}
