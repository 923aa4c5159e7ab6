using Scripts.Utilities;
using UnityEngine;

/// <summary>
/// Открывает ачивки по игровым событиям. Индексы ачивок в AchivmentsItems задаются в сцене
/// </summary>
public class AchivmentsControl : Singleton<AchivmentsControl> {

    [SerializeField] private int winWeaponIndex; //нож из сундука
    [SerializeField] private int[] weaponNumbers; //номера ножей с ачивками...
    /// <summary>
    /// Paired with weaponNumbers by position, so it must be at least as long, or a match past its
    /// end throws.
    /// </summary>
    [SerializeField] private int[] weaponIndexes; //...и их ачивки
    [SerializeField] private int rateIndex; //оценка, тоггл rateToggle
    [SerializeField] private int fbIndex; //ФБ, тоггл fbToggle
    [SerializeField] private int twIndex; //твитер, тоггл twToggle
    [SerializeField] private int instIndex; //инста, тоггл instToggle

    private AchivmentsManager achivmentsManager;

    void Awake()
    {
        achivmentsManager = FindObjectOfType<AchivmentsManager>();
    }

    public void WinWeapon()
    {
        achivmentsManager.NewAchivment(winWeaponIndex);
    }

    /// <summary>
    /// Ачивка за получение ножа с этим номером, если она есть
    /// </summary>
    public void CheckWeapon(int number)
    {
        // There is no break, so a number listed twice opens each of its achievements. A number not
        // listed opens none.
        for (int i = 0; i < weaponNumbers.Length; i++)
        {
            if (weaponNumbers[i] == number)
                achivmentsManager.NewAchivment(weaponIndexes[i]);
        }
    }

    public void Rate()
    {
        achivmentsManager.NewAchivment(rateIndex);
    }

    public void FaceBook()
    {
        achivmentsManager.NewAchivment(fbIndex);
    }

    public void Twitter()
    {
        achivmentsManager.NewAchivment(twIndex);
    }

    public void Instagram()
    {
        achivmentsManager.NewAchivment(instIndex);
    }
}
