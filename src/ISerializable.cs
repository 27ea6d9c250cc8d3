/*
 * A record that writes its values under a root key and reads them back from it.
 */
public interface ISerializable
{
    void Serialize(string _rootKey);
    void Deserialize(string _rootKey);
}
