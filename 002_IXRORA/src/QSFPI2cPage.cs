/*
 * Names the four memory pages a module register access can select.
 */
namespace IXRORA
{
    public enum QSFPI2cPage:int
    {
        LowMemory               = 0,
        Page1                   = 1,
        Page2                   = 2,
        Page3                   = 3
    }
}
