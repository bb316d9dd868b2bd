/// <summary>
/// Holds stringXml, a one-string record for reading text lists from XML.
/// </summary>
public class commonClass
{
    public class stringXml
    {
        public string str;
    }
}
