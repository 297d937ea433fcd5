namespace VallaTra.Game
{
    public interface IControlable
    {
        float Horizontal { get; set; }
        float Vertical { get; set; }
        bool Fly { get; set; }
        bool Jump { get; set; }
        bool Attack { get; set; }
    }
}
