// El animador lee el valor entero: no cambiar el orden
public enum CardEffect
{
    None,
    Disable,
    Destroy,
    Fire,
    Ice,
    Hit
}
