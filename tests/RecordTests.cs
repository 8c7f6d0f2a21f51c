using System.Collections;
using System.Collections.Generic;
using SoldeVex.ZentaRa.Product.Core.DataContract;
using SoldeVex.ZentaRa.Product.HR.WebComponent.Util;
using Xunit;

namespace SoldeVex.ZentaRa.Product.HR.SysData.Tests
{
    public class RecordTests : Db
    {
        [Fact]
        public void AddedRecordIsReadBack()
        {
            SolreraResult response = new SolreraResult();
            SystData.AddDataEntity("hr_md_emp_md0025", Dict("landscape", L, "emp_id", "E1", "start_date", "20240101", "end_date", "99991231", "ws_type", "NORM"), ref response, false, false);
            Assert.True(response.success, response.message.text);

            int count;
            SystData.SelectEntity("hr_md_emp_md0025", Dict("emp_id", "E1"), true, null, new string[0], SortDirection.Ascending, false, out count, ref response);
            Assert.True(response.success, response.message.text);
            Assert.Equal(1, count);
            Dictionary<string, object> row = (Dictionary<string, object>)((ArrayList)response.data)[0];
            Assert.Equal("NORM", row["ws_type"]);
            Assert.Equal("20240101", row["start_date"]);
        }
    }
}
