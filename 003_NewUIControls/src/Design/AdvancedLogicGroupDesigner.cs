/*
 * A component designer with no members of its own; it adds nothing to the ComponentDesigner base
 * behavior.
 */
using System.ComponentModel.Design;
using System.Diagnostics.CodeAnalysis;


namespace NewUIControls.Design
{
    public class AdvancedLogicGroupDesigner : ComponentDesigner
	{
	}
	
}
