/*
 * Checks that DalrefenQuartz accepts a six-field Quartz cron expression with ? and rejects
 * five-field classic cron.
 */
using Xunit;
using ZaldaRix;

namespace CrystalDelivery.Tests
{
    public class ZaldaRixTests
    {
        [Fact]
        public void QuartzCronIsValidAndClassicCronIsNot()
        {
            var quartz = new DalrefenQuartz();
            Assert.True(quartz.IsValidSchedule("0 */5 * ? * MON-FRI"));
            Assert.False(quartz.IsValidSchedule("*/5 * * * *"));
        }
    }
}
