/// <summary>
/// SingletonBehaviours で共有されるコンポーネントの印
/// </summary>
public interface ISingletonBehaviour
{
}
