using AlvaTix.Tests.Program;
using Xunit;

namespace AlvaTix.Tests.Jobs
{
    public class NewFeatureTests
    {
        const string PoleForm = @"<WorkflowElement>
  <Property name=""title"">Poles</Property>
  <TaskElement type=""TargetPositionTask"">
    <Property name=""title"">Pole</Property>
    <Property name=""mandatory"">true</Property>
  </TaskElement>
  <Attribute type=""TextAttribute"">
    <Property name=""title"">Label</Property>
  </Attribute>
</WorkflowElement>";

        [Fact]
        public void ANewFeatureOfADefaultFormListsItsToolsAndFields()
        {
            using (var harness = new ProgramHarness())
            {
                harness.AddDefaultForm("Poles Test", PoleForm);
                harness.AddJobForm("Site", "Poles Test");
                harness.Start();

                ProgramHarness.OnController(controller => controller.StartNewFeature("Poles Test", "Site", true));

                var rows = ProgramHarness.FeatureListRows();
                Assert.Empty(harness.Messages);
                Assert.Contains("Feature 1/1", rows[0]);
                Assert.Contains(rows, row => row.Contains("Pole"));
                Assert.Contains(rows, row => row.Contains("Label"));
            }
        }
    }
}
