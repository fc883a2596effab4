/*
 * Compresses one file with SevenZipHelper on Start, then decompresses it to another path.
 */
using UnityEngine;
using FairyGUI;
using SevenZip;



public class XMLTest : MonoBehaviour
{

	void Start()
	{
        SevenZipHelper.Zip("d:/a.txt", "d:/aa.txt");

        SevenZipHelper.Unzip("d:/aa.txt", "d:/aa2.txt");
    }


    void Update()
    {

    }
}
