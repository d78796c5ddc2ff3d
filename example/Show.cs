// What `show` prints: what a player sees of the scene, or one object's state.
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

public static class Show
{
    public static string Scene()
    {
        var text = new StringBuilder();
        // A header such as "scene Main at 3.50 s", then one line per text object.
        text.AppendLine(string.Format("scene {0} at {1:F2} s", Engine.sceneName, Time.time));
        foreach (TextMeshProUGUI shown in UnityEngine.Object.FindObjectsOfType<TextMeshProUGUI>())
            text.AppendLine("  " + shown.name + ": " + shown.text);
        // Skips panels that are destroyed or inactive in the hierarchy, and prints no "shown" line
        // when none remain.
        List<string> panels = Scenes.panels.Where(p => p != null && p.activeInHierarchy).Select(p => p.name).ToList();
        if (panels.Count > 0) text.AppendLine("  shown: " + string.Join(", ", panels));
        foreach (string line in Scenes.details()) text.AppendLine("  " + line);
        if (EventSystem.current != null && EventSystem.current.currentSelectedGameObject != null)
            text.AppendLine("  selected: " + EventSystem.current.currentSelectedGameObject.name);
        // The sound list is emptied after printing, so a following show does not list the same
        // sounds again.
        text.AppendLine("  sounds: " + string.Join(", ", Engine.sounds));
        Engine.sounds.Clear();
        return text.ToString();
    }

    public static string Of(GameObject go)
    {
        var text = new StringBuilder();
        text.AppendLine(string.Format("{0}: position {1}, rotation {2}, tag {3}, {4}", go.name, go.transform.position,
            go.transform.eulerAngles, go.tag, go.activeInHierarchy ? "active" : "inactive"));
        // An object with both health components prints two health lines.
        EnemyAI.EnemyHealth enemyHealth = go.GetComponent<EnemyAI.EnemyHealth>();
        if (enemyHealth != null) text.AppendLine("  health " + enemyHealth.health + (enemyHealth.dead ? ", dead" : ""));
        SimplePlayerHealth playerHealth = go.GetComponent<SimplePlayerHealth>();
        if (playerHealth != null) text.AppendLine("  health " + playerHealth.health + (playerHealth.dead ? ", dead" : ""));
        // For a spawner, prints the count of its direct children.
        if (go.GetComponent<SpawnObject>() != null) text.AppendLine("  children " + go.transform.childCount);
        Animator animator = go.GetComponent<Animator>();
        if (animator != null) text.AppendLine("  animator state " + animator.state);
        EnemyAI.StateController controller = go.GetComponent<EnemyAI.StateController>();
        // The state line needs a current state; the target falls back to "none".
        if (controller != null && controller.currentState != null)
            text.AppendLine("  state " + controller.currentState.name + ", target " + (controller.aimTarget != null ? controller.aimTarget.name : "none"));
        return text.ToString();
    }
}
