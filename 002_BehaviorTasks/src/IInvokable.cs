/// <summary>
/// Hook code the Invoke task runs; implementers need a public parameterless constructor.
/// </summary>
public interface IInvokable
{
    void Invoke();
}
