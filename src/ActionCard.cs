// Una accion por tipo de carta: ataque de criatura, hechizo y equipo
public enum ActionCard
{
    Attack,
    Spell,
    Equip
}
