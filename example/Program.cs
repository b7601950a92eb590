// The host's part, which the Unity engine plays in the game: connects the client to the game
// server stand-in, opens the screen, then reads typed lines and runs a frame after each:
//   click <path of a button node under UIRoot>   the input system clicks that button
//   wait <seconds>                               that much frame time passes
//   open                                         opens the screen again (the main UI's button)
// After each frame it prints the screen: every active node of the open UIs, with label texts.
using System;
using Shark;
using UnityEngine;

NetworkSystem.Instance.Connect(GameServer.Load());
GameManager.gameManager.Update(0);
UIManager.ShowUI(UIInfo.KaiFuActivityUI);
GameManager.gameManager.Update(0);
PrintScreen();

string sLine;
while ((sLine = Console.ReadLine()) != null)
{
    string[] vWords = sLine.Trim().Split(' ', 2);
    long nDeltaMs = 0;
    if (vWords[0] == "click" && vWords.Length == 2)
    {
        Transform vNode = FindShown(vWords[1]);
        UIButton vButton = vNode != null ? vNode.GetComponent<UIButton>() : null;
        if (vButton == null)
        {
            Console.WriteLine("no button shown at " + vWords[1]);
            continue;
        }
        vButton.OnClick();
    }
    else if (vWords[0] == "wait" && vWords.Length == 2 && double.TryParse(vWords[1], out double dSeconds))
    {
        nDeltaMs = (long)(dSeconds * 1000);
    }
    else if (vWords[0] == "open")
    {
        UIManager.ShowUI(UIInfo.KaiFuActivityUI);
    }
    else
    {
        Console.WriteLine("commands: click <path>, wait <seconds>, open");
        continue;
    }
    GameManager.gameManager.Update(nDeltaMs);
    PrintScreen();
}

// The node at path when it and every node above it are active.
static Transform FindShown(string sPath)
{
    Transform vNode = UIManager.UIRoot.transform;
    foreach (string sName in sPath.Split('/'))
    {
        vNode = vNode.Find(sName);
        if (vNode == null || !vNode.gameObject.activeSelf)
        {
            return null;
        }
    }
    return vNode;
}

static void PrintScreen()
{
    Console.WriteLine("--- screen ---");
    Print(UIManager.UIRoot.transform, "");
}

static void Print(Transform vNode, string sIndent)
{
    for (int i = 0; i < vNode.childCount; i++)
    {
        Transform vChild = vNode.GetChild(i);
        if (vChild.gameObject.activeSelf)
        {
            UILabel vLabel = vChild.GetComponent<UILabel>();
            string sButton = vChild.GetComponent<UIButton>() != null ? " [button]" : "";
            Console.WriteLine(sIndent + vChild.name + sButton + (vLabel != null ? ": " + vLabel.text : ""));
            Print(vChild, sIndent + "  ");
        }
    }
}
