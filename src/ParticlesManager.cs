using UnityEngine;

/// <summary>
/// Партиклы сцены: контейнеры режимов и разовые выбросы
/// </summary>
public class ParticlesManager : MonoBehaviour {

    [SerializeField] private GameObject meditationContainer; //партиклы режима медитации
    [SerializeField] private GameObject endlessContainer; //партиклы бесконечного режима
    [SerializeField] private GameObject treesContainer; //партиклы режима деревьев
    [SerializeField] private GameObject targetContainer; //партиклы режима мишени
    [SerializeField] private int coinsCount = 20; //монет в одном выбросе

    //--------------------------------------------------
    /// <summary>
    /// Показывает контейнер режима, остальные прячет; null прячет все
    /// </summary>
    public void SetContainers(GameMode? mode)
    {
        meditationContainer.SetActive(mode == GameMode.Meditation);
        endlessContainer.SetActive(mode == GameMode.Endless);
        treesContainer.SetActive(mode == GameMode.Trees);
        targetContainer.SetActive(mode == GameMode.Target);
    }

    //--------------------------------------------------
    /// <summary>
    /// Выброс монет
    /// </summary>
    public void EmitCoins(ParticleSystem coins)
    {
        coins.Emit(coinsCount);
    }

    //--------------------------------------------------
    /// <summary>
    /// Запуск или остановка всех систем объекта
    /// </summary>
    public void EmitSystem(GameObject system, bool play)
    {
        foreach (var particles in system.GetComponentsInChildren<ParticleSystem>(true))
        {
            if (play)
                particles.Play();
            else
                particles.Stop();
        }
    }
}
