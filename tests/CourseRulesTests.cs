using UnityEngine;
using Xunit;

/// <summary>
/// Rules of course pieces on objects built in code: a spinning piece, and the level-section tool placing each
/// section's end and checkpoint.
/// </summary>
public class CourseRulesTests
{
    [Fact]
    public void ASpinTurnsAtItsSpeedPerSecondWhateverThePhysicsStep()
    {
        InProcess.FreshData();
        Time.fixedDeltaTime = 0.02f;
        RotateScript spin = new GameObject("Spin").AddComponent<RotateScript>();
        spin.m_fMoveSpeed = 1f;

        Engine.Run(1f);

        // One radian a second.
        Assert.Equal(57.3f, spin.transform.eulerAngles.z, 0.1f);
    }

    [Fact]
    public void TheSectionToolPlacesTheEndOfEachSectionWithPlatforms()
    {
        InProcess.FreshData();
        Section("Empty", 0f);
        LevelSection full = Section("Full", 1000f);
        // A platform and its copy, their out-of-screen points equally far from the section.
        for (int i = 0; i < 2; i++)
        {
            GameObject platform = new GameObject("Platform" + i);
            platform.transform.parent = full.transform;
            platform.AddComponent<Platform>().m_OutOfScreenCheckObject = new GameObject("OutOfScreen" + i);
            platform.GetComponent<Platform>().m_OutOfScreenCheckObject.transform.position = new Vector3(1600f, 50f, 0f);
        }

        new GameObject("Tool").AddComponent<LevelSectionEdit>().SendMessage("FindLevelSections");

        Assert.Equal(new Vector3(1600f, 0f, 0f), full.m_EndOfSection.transform.position);
        Assert.Equal(new Vector3(1300f, 0f, 0f), full.m_CheckPoint.transform.position);
    }

    static LevelSection Section(string name, float x)
    {
        GameObject go = new GameObject(name);
        go.tag = "LevelSection";
        go.transform.position = new Vector3(x, 0f, 0f);
        LevelSection section = go.AddComponent<LevelSection>();
        section.m_CheckPoint = new GameObject(name + "CheckPoint");
        section.m_EndOfSection = new GameObject(name + "End");
        return section;
    }
}
