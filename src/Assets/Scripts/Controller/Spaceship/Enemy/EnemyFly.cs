using System;
using DG.Tweening;
using UnityEngine;

// An enemy's flight in: from where it is spawned, along its group's path, to its place in the wave, where it arrives
// after the time given (the flight stops if the enemy leaves the scene first). A hit shows on the enemy's sprites as a
// short flash.
public class EnemyFly : MonoBehaviour
{
    public Color colorHit = new Color(1f, 0.5f, 0.5f);
    public float timeHit = 0.1f;

    private Enemy enemy;
    private Tween flight;

    void Awake()
    {
        enemy = GetComponent<Enemy>();
    }

    public void Fly(Vector3[] path, float time, Action onArrive)
    {
        flight = transform.DOPath(path, time, PathType.CatmullRom, PathMode.Ignore, 10, null).SetEase(Ease.Linear).OnComplete(() =>
        {
            flight = null;
            onArrive();
        });
    }

    public void TakeDmg()
    {
        SetColor(colorHit);
        CancelInvoke("EndHit");
        Invoke("EndHit", timeHit);
    }

    void EndHit()
    {
        SetColor(enemy.white);
    }

    void SetColor(Color color)
    {
        if (enemy.sprBody != null)
        {
            enemy.sprBody.color = color;
            enemy.sprLeft.color = color;
            enemy.sprRight.color = color;
        }
    }

    void OnDisable()
    {
        if (flight != null)
        {
            flight.Kill();
            flight = null;
        }
    }
}
