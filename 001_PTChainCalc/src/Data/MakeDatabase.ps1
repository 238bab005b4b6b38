<#
    Builds the Jet 4.0 database PTChainsCalc.mdb from the SQL script PTChainsCalc.sql.

    Run it with the 32-bit Windows PowerShell, because the Jet 4.0 OLE DB provider is 32-bit only:
        %WINDIR%\SysWOW64\WindowsPowerShell\v1.0\powershell.exe -NoProfile -ExecutionPolicy Bypass
            -File MakeDatabase.ps1 <path of PTChainsCalc.sql> <path of the .mdb to write>

    Steps: delete the old .mdb, create an empty Jet 4.0 file with ADOX.Catalog, run every statement
    of the script through System.Data.OleDb, then allow zero-length strings in all text columns
    (the programs insert "" into StockItems and Language_Message).

    Script format (read as UTF-8):
      * a statement ends with ';' at the end of a line (';' inside a line is part of the text);
      * lines whose first non-blank characters are '--' are comments;
      * a statement whose comment lines contain the word [optional] may fail: a warning is printed
        and the build goes on. Any other failing statement stops the script with exit code 1.
    INSERT statements run in one transaction per run of consecutive INSERTs.
#>
param(
    [Parameter(Mandatory = $true, Position = 0)][string]$ScriptPath,
    [Parameter(Mandatory = $true, Position = 1)][string]$DatabasePath
)

$ErrorActionPreference = 'Stop'

if ([IntPtr]::Size -ne 4) {
    throw 'MakeDatabase.ps1 must run in the 32-bit PowerShell (%WINDIR%\SysWOW64\WindowsPowerShell\v1.0\powershell.exe): the Jet 4.0 OLE DB provider is 32-bit only.'
}

$ScriptPath = $ExecutionContext.SessionState.Path.GetUnresolvedProviderPathFromPSPath($ScriptPath)
$DatabasePath = $ExecutionContext.SessionState.Path.GetUnresolvedProviderPathFromPSPath($DatabasePath)
$connectionString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=$DatabasePath"

# 1. A new, empty database file.
if (Test-Path -LiteralPath $DatabasePath) {
    Remove-Item -LiteralPath $DatabasePath -Force
}
$folder = Split-Path -Parent $DatabasePath
if (-not (Test-Path -LiteralPath $folder)) {
    New-Item -ItemType Directory -Path $folder | Out-Null
}
$catalog = New-Object -ComObject ADOX.Catalog
[void]$catalog.Create("$connectionString;Jet OLEDB:Engine Type=5")
$catalog.ActiveConnection.Close()
[void][System.Runtime.InteropServices.Marshal]::ReleaseComObject($catalog)
$catalog = $null

# 2. The statements of the script.
Add-Type -AssemblyName System.Data
$text = [System.IO.File]::ReadAllText($ScriptPath, [System.Text.Encoding]::UTF8)
$chunks = [regex]::Split($text, ';[ \t]*(?:\r?\n|$)')

$connection = New-Object System.Data.OleDb.OleDbConnection $connectionString
$connection.Open()
$transaction = $null
$done = 0
$warnings = 0
try {
    foreach ($chunk in $chunks) {
        $optional = $false
        $body = New-Object System.Collections.Generic.List[string]
        foreach ($line in ($chunk -split '\r?\n')) {
            if ($line.TrimStart().StartsWith('--')) {
                if ($line -match '\[optional\]') { $optional = $true }
            }
            else {
                $body.Add($line)
            }
        }
        $sql = ($body -join "`n").Trim()
        if ($sql.Length -eq 0) { continue }

        $isInsert = $sql -match '^insert\s'
        if ($isInsert -and $null -eq $transaction) {
            $transaction = $connection.BeginTransaction()
        }
        elseif (-not $isInsert -and $null -ne $transaction) {
            $transaction.Commit()
            $transaction = $null
        }

        $command = $connection.CreateCommand()
        $command.CommandText = $sql
        if ($null -ne $transaction) { $command.Transaction = $transaction }
        try {
            [void]$command.ExecuteNonQuery()
            $done++
        }
        catch {
            if ($optional) {
                Write-Warning ("Optional statement failed: " + $_.Exception.Message + "`n" + $sql)
                $warnings++
            }
            else {
                throw ("Statement failed: " + $_.Exception.Message + "`n" + $sql)
            }
        }
        finally {
            $command.Dispose()
        }
    }
    if ($null -ne $transaction) {
        $transaction.Commit()
        $transaction = $null
    }
}
finally {
    if ($null -ne $transaction) { $transaction.Rollback() }
    $connection.Close()
    $connection.Dispose()
}

# 3. Text columns made through Jet DDL refuse "" unless Allow Zero Length is set.
$catalog = New-Object -ComObject ADOX.Catalog
$catalog.ActiveConnection = $connectionString
foreach ($table in $catalog.Tables) {
    if ($table.Type -ne 'TABLE') { continue }
    foreach ($column in $table.Columns) {
        # 202 = adVarWChar (TEXT), 203 = adLongVarWChar (MEMO)
        if ($column.Type -eq 202 -or $column.Type -eq 203) {
            try {
                $property = $column.Properties.Item('Jet OLEDB:Allow Zero Length')
                $property.Value = $true
            }
            catch {
                Write-Warning ("Allow Zero Length not set on " + $table.Name + "." + $column.Name + ": " + $_.Exception.Message)
                $warnings++
            }
        }
    }
}
$catalog.ActiveConnection.Close()
[void][System.Runtime.InteropServices.Marshal]::ReleaseComObject($catalog)
$catalog = $null
[System.GC]::Collect()
[System.GC]::WaitForPendingFinalizers()

Write-Host ("PTChainsCalc.mdb: {0} statements run, {1} warnings -> {2}" -f $done, $warnings, $DatabasePath)
