/// <summary>
/// Theme identifiers valued 0 to 21 in declaration order; moving a member renumbers those after it.
/// </summary>
public enum Themes
{
    mobHideout, crazyHospital, egypt, turboGarage, scaryManor, school, bank, aztec, cavemanLounge, roman, roboBay, samurai, farm, fireDepartment, kidsRoom, kingsCastle, pirate, policeStation, supaGym, viking, wildWest, laboratory
}
