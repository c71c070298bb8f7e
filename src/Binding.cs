using System.Runtime.InteropServices; 

public class Binding
{
    /// <summary>
    /// bridge storageAvailableMb() in Binding.mm
    /// </summary>
    /// <returns>available space in megabytes</returns>
    [DllImport("__Internal", EntryPoint="storageAvailableMb_")]
    private static extern int storageAvailableMb_();
    
    /// <summary>
    /// bridge storageAvailableMb() in Binding.mm
    /// </summary>
    /// <returns>available space in megabytes</returns>
    public static int storageAvailableMb()
    {
        return storageAvailableMb_();
    }
}
