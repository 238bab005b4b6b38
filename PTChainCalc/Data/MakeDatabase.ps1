# Builds PTChainsCalc.mdb from PTChainsCalc.sql: MakeDatabase.ps1 <script> <database>
param([string]$ScriptPath, [string]$DatabasePath)

$ErrorActionPreference = 'Stop'
$connectionString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=$DatabasePath"

if (Test-Path -LiteralPath $DatabasePath) {
    Remove-Item -LiteralPath $DatabasePath -Force
}
$catalog = New-Object -ComObject ADOX.Catalog
[void]$catalog.Create("$connectionString;Jet OLEDB:Engine Type=5")
$catalog.ActiveConnection.Close()

# A statement ends with ';' at the end of a line; lines starting with '--' are comments.
$text = [System.IO.File]::ReadAllText($ScriptPath, [System.Text.Encoding]::UTF8)
$connection = New-Object System.Data.OleDb.OleDbConnection $connectionString
$connection.Open()
foreach ($chunk in [regex]::Split($text, ';[ \t]*(?:\r?\n|$)')) {
    $sql = (($chunk -split '\r?\n') | Where-Object { -not $_.TrimStart().StartsWith('--') }) -join "`n"
    if ($sql.Trim().Length -eq 0) { continue }
    $command = $connection.CreateCommand()
    $command.CommandText = $sql
    try { [void]$command.ExecuteNonQuery() }
    catch { throw ("Statement failed: " + $_.Exception.Message + "`n" + $sql) }
}
$connection.Close()

# Text columns made through Jet DDL refuse "" unless Allow Zero Length is set.
$catalog = New-Object -ComObject ADOX.Catalog
$catalog.ActiveConnection = $connectionString
foreach ($table in $catalog.Tables) {
    if ($table.Type -ne 'TABLE') { continue }
    foreach ($column in $table.Columns) {
        # 202 = adVarWChar (TEXT), 203 = adLongVarWChar (MEMO)
        if ($column.Type -eq 202 -or $column.Type -eq 203) {
            $column.Properties.Item('Jet OLEDB:Allow Zero Length').Value = $true
        }
    }
}
$catalog.ActiveConnection.Close()
