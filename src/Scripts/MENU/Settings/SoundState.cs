namespace VallaTra.Menu.Settings
{
    public enum SoundState
    {
        On,
        Off
    }
}
