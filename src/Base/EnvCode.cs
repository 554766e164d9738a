/*
 * Three environment codes; Local is value 0 and the default.
 */
namespace Base
{
    public enum EnvCode
    {
        Local,
        Test,
        Production,
    }
}
