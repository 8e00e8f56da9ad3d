/*
 * Writes the same cube-number label into every listed Text.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TextsPrefab : MonoBehaviour
{
    public List<Text> texts = new List<Text> ();    

    void Start()
    {
        
    }


    void Update()
    {
        
    }

    public void SetNumber(int number)
    {
        foreach (var text in texts)
        {
            text.text = GetCubeText(number);            
        }
    }

    public static string GetCubeText(int number)
    {
        // Below 10000 the number is shown as is; from 10000 up it is divided by 1024 and given a
        // "k", so 16384 gives "16k".
        if (number < 10000)
        {
            return number.ToString();
        }
        else
        {
            return (number / 1024).ToString() + "k";
        }
    }
}
