/// <summary>
/// Marks a type published through MessageBroker.
/// </summary>
public interface IMessage
{
}
