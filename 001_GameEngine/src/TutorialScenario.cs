/*
 * Pairs a tutorial scenario type with a hero and maps each type to a fixed layout string;
 * GetLayout is static, so no instance is needed to read a layout.
 */
using System;

    
public class TutorialScenario {
    public enum TutorialScenarioType {
        RULES_1,
        RULES_2,
        RULES_3,
        AI_STARTER,
        AI_CUSTOM
    };

    public TutorialScenario(TutorialScenarioType scenarioType, GarbeRio.GameEngine.Hero hero) {
        this.scenarioType = scenarioType;
        this.hero = hero;
    }

    /// <summary>
    /// Every enum member has a case, so only a value outside them, such as a cast integer, reaches
    /// the exception below.
    /// </summary>
    public static string GetLayout(TutorialScenarioType scenario) {
        switch( scenario ) {
        case TutorialScenarioType.RULES_1:
            return "E0E0E0E0E0E0E0S2E0E0E0E0N0E0E0E0E0S1E0E0E0E0E0E0E0";
        case TutorialScenarioType.RULES_2:
            return "E0E0S2E0E0E0E0N0E0E0E0D0N0E0E0E0R1N0E0E0E0E0S1E0E0";
        case TutorialScenarioType.RULES_3:
            return "E0E0S2E0E0E0E0N0E0E0E0E0N0E0E0E0E0N0E0E0E0E0S1E0E0";
        case TutorialScenarioType.AI_STARTER:
            return "E0N0S2N0E0E0N0N0N0E0E0N0N0N0E0E0D0R2N0E0E0R1S1R1E0";
        case TutorialScenarioType.AI_CUSTOM:
            return "E0N0S2N0E0N0R1N0R1N0D0N0N0N0D0N0R1N0R1N0E0N0S1N0E0";  
        }
        throw new Exception( "Invalid level layout requested!" );
    }

    /// <summary>
    /// Set only by the constructor, which does not check hero for null.
    /// </summary>
    public TutorialScenarioType scenarioType;
    public GarbeRio.GameEngine.Hero hero;
}
