/*
 * Gameplay result holding only a star count, which starts at zero.
 */
using UnityEngine;
using ObserverPattern;
public class ResultGamePlayData
{
    public int star;

    public ResultGamePlayData()
    {
        star = 0;
    }
}
